/*
 * Reusable view whose layout and controls are defined entirely in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Internships
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InternshipFeedbackItem : ContentView
	{
		public InternshipFeedbackItem()
		{
			// Builds the XAML-declared controls; they must exist before anything accesses them.
			InitializeComponent();
		}
	}
}
