/*
 * Partial page class whose content comes from its paired XAML markup.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Internships
{
    public partial class InternshipFeedback : BaseContentPage
    {
        public InternshipFeedback()
        {
            // Builds that XAML layout; its named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
