/*
 * Base view model for one job question. It holds the question model, the answer record that
 * subclasses write into, and the displayed question text. HasAnswer returns false here, so
 * subclasses override it to say when their input counts.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobQuestions;
using Employment.Mobile.Base.Portable.Helpers;

using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Jobs
{
    public class QuestionBaseVM : BaseViewModel
    {
        public JobQuestion JobQuestion { get; set; }

        public JobQuestionAnswer JobAnswer { get; set; }

        private string _question;
        public string Question
        {
            get => _question;
            set
            {
                SetProperty(ref _question, value);
            }
        }

        public QuestionBaseVM()
        {
            if(DesignMode.IsDesignModeEnabled)
            {
                Question = Utilities.RandomWords(1, 10);
            }
        }

        public virtual bool HasAnswer()
        {
            return false;
        }
    }
}
