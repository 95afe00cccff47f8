/*
 * Text-entry question view model. Every change to Answer is copied into JobAnswer.AnswerText, and
 * HasAnswer treats null or empty text as unanswered.
 */
using Employment.Mobile.Base.Portable.Helpers;

using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Jobs
{
    public class QuestionTextVM : QuestionBaseVM
    {
        private string _answer;
        public string Answer
        {
            get => _answer;
            set
            {
                // The copy runs only when SetProperty reports a change, so JobAnswer must be
                // assigned before Answer is set.
                if (SetProperty(ref _answer, value))
                {
                    JobAnswer.AnswerText = Answer;
                }
            }
        }

        private string _placeholder;
        public string Placeholder
        {
            get => _placeholder;
            set
            {
                SetProperty(ref _placeholder, value);
            }
        }

        public QuestionTextVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                if (Utilities.RandomBool(0.6))
                {
                    Answer = Utilities.RandomWords(1,10);
                }

                if (Utilities.RandomBool(0.6))
                {
                    Placeholder = Utilities.RandomWords(1, 10);
                }
            }
        }

        /// <summary>
        /// Whitespace-only text, such as a single space, counts as an answer, because only null and
        /// empty are rejected.
        /// </summary>
        public override bool HasAnswer()
        {
            return !string.IsNullOrEmpty(Answer);
        }
    }
}
