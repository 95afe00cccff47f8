/*
 * Single-choice question view model. Choices feeds the list and ChoiceHeight sizes it, and picking
 * a SelectedAnswer copies that item's Code into JobAnswer.AnswerOptionCode. Init preselects the
 * first choice, and HasAnswer then depends on that code being non-empty.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Jobs
{
    public class QuestionSelectChoiceVM : QuestionBaseVM
    {
        /// <summary>
        /// Allows 24 units per choice, so 3 choices give 72 and a null list gives 24; the change is
        /// raised only when Choices is replaced, not when items are added.
        /// </summary>
        public int ChoiceHeight => (Choices?.Count() ?? 1) * 24;

        private ObservableCollection<AdwCode> _choices;
        public ObservableCollection<AdwCode> Choices
        {
            get => _choices;
            set
            {
                if(SetProperty(ref _choices, value))
                {
                    OnPropertyChanged(nameof(ChoiceHeight));
                }
            }
        }

        private AdwCode _selectedAnswer;
        public AdwCode SelectedAnswer
        {
            get => _selectedAnswer;
            set
            {
                if (SetProperty(ref _selectedAnswer, value))
                {
                    JobAnswer.AnswerOptionCode = SelectedAnswer?.Code;
                }
            }
        }

        public QuestionSelectChoiceVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                Choices = new ObservableCollection<AdwCode>();

                for (int i = 0; i < Constants.Random.Next(5) + 2; i++)
                {
                    Choices.Add(new AdwCode(string.Empty, Utilities.GenerateWords(1)));
                }

                if (Utilities.RandomBool(0.6))
                {
                    SelectedAnswer = Utilities.RandomEntryFromList(Choices);
                }
            }
        }

        /// <summary>
        /// Choices and JobAnswer must already be set before Init runs; an empty Choices gives a
        /// null selection, so HasAnswer returns false.
        /// </summary>
        public override async Task Init()
        {
            SelectedAnswer = Choices.FirstOrDefault();
            
            // hack for Xamarin ios bug
            // https://github.com/xamarin/Xamarin.Forms/issues/12268
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Clearing first makes the later reassignment of the same item register as a
                // change, so both the binding and JobAnswer are updated again.
                SelectedAnswer = null;

                // wait for control to set label
                await Task.Delay(200);

                SelectedAnswer = Choices.FirstOrDefault();
            }
        }

        public override bool HasAnswer()
        {
            return !string.IsNullOrEmpty(SelectedAnswer?.Code);
        }
    }
}
