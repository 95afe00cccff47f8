/*
 * Code-behind for a XAML page, compiled at build time, that derives from BaseContentPage; its only
 * logic is loading the markup in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.VMs.ProviderSearch;
using Employment.Mobile.MIVELIA.XForms.Behaviors;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.Validators.Implementations;
using Employment.Mobile.MIVELIA.XForms.Converters;

namespace Employment.Mobile.MIVELIA.XForms.Views.ProviderSearch
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page : BaseContentPage
	{
		public Page()
		{
			// Builds the controls declared in the paired XAML; without this call the page shows
			// none of them.
			InitializeComponent();
		}
	}
}
