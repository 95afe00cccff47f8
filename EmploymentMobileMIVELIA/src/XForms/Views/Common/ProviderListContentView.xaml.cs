/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProviderListContentView : ContentView
	{
		public ProviderListContentView()
		{
			// Builds the controls declared in the paired XAML markup.
			InitializeComponent();
		}
	}
}
