/*
 * Yes/no question view model that maps its nullable Answer to the option code "YES" or "NO" in
 * JobAnswer; HasAnswer is true once any value is chosen.
 */
using Employment.Mobile.Base.Portable.Helpers;

using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Jobs
{
    public class QuestionYesNoVM : QuestionBaseVM
    {
        private bool? _answer;
        public bool? Answer
        {
            get => _answer;
            set
            {
                if (SetProperty(ref _answer, value))
                {
                    // Any value other than true writes "NO", including a reset to null, while
                    // HasAnswer then returns false.
                    JobAnswer.AnswerOptionCode = Answer == true ? "YES" : "NO"; 
                }
            }
        }

        public QuestionYesNoVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            { 
                if (Utilities.RandomBool(0.6))
                {
                    Answer = Utilities.RandomBool(0.5);
                }
            }
        }

        public override bool HasAnswer()
        {
            return Answer.HasValue;
        }
    }
}
