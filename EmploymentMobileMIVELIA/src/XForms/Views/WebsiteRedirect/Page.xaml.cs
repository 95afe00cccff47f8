/*
 * Page code-behind that loads its XAML layout on construction and exposes its binding context as a
 * typed view model.
 */
using System.CodeDom.Compiler;

using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.WebsiteRedirect;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.WebsiteRedirect
{
	public partial class Page : BaseContentPage
	{
		/// <summary>
		/// Null when BindingContext is unset or holds another type, because the as cast yields
		/// null.
		/// </summary>
		public PageVM VM { get => BindingContext as PageVM; }

		public Page()
		{
			InitializeComponent();
		}
	}
}
