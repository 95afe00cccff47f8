/*
 * Code-behind for a list cell whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Resumes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class JobSeekerDocumentViewCell : ViewCell
	{
		public JobSeekerDocumentViewCell()
		{
			// Builds the XAML layout; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
