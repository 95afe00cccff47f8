/*
 * Xamarin.Forms content view whose layout comes from its paired XAML.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
	public partial class PBASAdHocView : global::Xamarin.Forms.ContentView
	{
		public PBASAdHocView ()
		{
			// Builds the XAML-declared content; without this call the view is empty.
			this.InitializeComponent ();
		}
	}
}
