/*
 * Builds the data templates for the job application page's three question views, giving each new
 * view a shared style found first in the page's resources, then in the application's.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    public partial class ApplyForJobPage : BaseContentPage
    {
        private const string CollectionViewStyleKey = "stackLayoutCollectionView";

        private DataTemplate CreateQuestionTextTemplate()
        {
            // The style is looked up each time the template creates a view, not once when the
            // template is built.
            return new DataTemplate(() => new QuestionTextContentView { Style = GetCollectionViewStyle() });
        }

        private DataTemplate CreateQuestionYesNoTemplate()
        {
            return new DataTemplate(() => new QuestionYesNoContentView { Style = GetCollectionViewStyle() });
        }

        private DataTemplate CreateQuestionSelectChoiceTemplate()
        {
            return new DataTemplate(() => new QuestionSelectChoiceContentView { Style = GetCollectionViewStyle() });
        }

        private Style GetCollectionViewStyle()
        {
            // A page-level entry with this key takes precedence over the application-wide one.
            if (Resources != null && Resources.TryGetValue(CollectionViewStyleKey, out var value))
            {
                return (Style)value;
            }

            return (Style)Application.Current.Resources[CollectionViewStyleKey];
        }
    }
}
