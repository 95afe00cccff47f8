/*
 * A XAML content view whose constructor only loads its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Internships
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyInternshipsView : ContentView
	{
		public MyInternshipsView ()
		{
      // Builds the elements declared in the XAML before the view is used.
      InitializeComponent ();
    }
	}
}
