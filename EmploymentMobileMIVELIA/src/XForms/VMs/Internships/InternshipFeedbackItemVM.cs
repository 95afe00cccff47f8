/*
 * Holds one feedback question that is answered on a slider over a list of answer codes, with an
 * N/A checkbox that overrides the slider. The slider index picks an entry from AnswerCodes.
 * SelectedResponse shows that entry's description, and GetResponseCode returns its code for
 * submission, or "NA" when the checkbox is ticked. These two and SliderEnabled are computed with
 * no backing fields, so the setters and ToggleNACheckbox raise their change notices.
 * NotApplicableCheckbox must be assigned before ToggleNACheckbox or GetResponseCode runs, because
 * both read it without a null check.
 */
using System.Windows.Input;

using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable;

using System;
using System.Linq;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Helpers;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Internships
{
    public class InternshipFeedbackItemVM : BaseViewModel
    {
        private string _question;
        private List<AdwCode> _answerCodes;
        private SelectableItemVM _notApplicableCheckbox;
        /// <summary>
        /// Each read of the property builds a new Command around ToggleNACheckbox.
        /// </summary>
        public ICommand NotApplicableCommand { get { return new Command(() => ToggleNACheckbox()); } }

        public int NumberOfOptions
        {
            // The highest slider index is the count minus one, so five codes give 4. A null list
            // makes the left side null, and an empty list gives -1; both fail the test and fall
            // back to 4.
            get => AnswerCodes?.Count - 1 >= 0 ? AnswerCodes.Count - 1 : 4;
        }

        public string SelectedResponse
        {
            // A ticked checkbox wins. Otherwise ElementAtOrDefault yields null for an out-of-range
            // index, so SliderSelection 7 with five codes shows an empty string.
            get => NotApplicableCheckbox?.IsSelected == true ? "Not Applicable" : AnswerCodes?.ElementAtOrDefault(SliderSelection)?.Description ?? string.Empty;
        }

        public bool SliderEnabled
        {
            // True when the checkbox is null or unticked, so the slider stays usable before a
            // checkbox is assigned.
            get => NotApplicableCheckbox?.IsSelected != true;
        }

        public string Question
        {
            get => _question;
            set { SetProperty(ref _question, value); }
        }
        public List<AdwCode> AnswerCodes
        {
            get => _answerCodes;
            set
            {
                // The dependent notices are raised only when the list reference actually changes.
                if (SetProperty(ref _answerCodes, value))
                {
                    OnPropertyChanged(nameof(NumberOfOptions));
                    OnPropertyChanged(nameof(SelectedResponse));
                }
            }
        }

        /// <summary>
        /// Starts at 2, the middle of the default 0–4 range that NumberOfOptions falls back to.
        /// </summary>
        private int _sliderSelection = 2;
        public int SliderSelection
        {
            get => _sliderSelection;
            set
            {
                if (SetProperty(ref _sliderSelection, value))
                {
                    OnPropertyChanged(nameof(SelectedResponse));
                }
            }
        }

        public SelectableItemVM NotApplicableCheckbox
        {
            get { return _notApplicableCheckbox; }
            set { SetProperty(ref _notApplicableCheckbox, value); }
        }

        public InternshipFeedbackItemVM()
        {
            // Sample data is filled in only for the designer; at run time every property is left
            // for the caller to set.
            if (DesignMode.IsDesignModeEnabled)
            {
                Question = Utilities.GenerateSentences(1);
                AnswerCodes = new List<AdwCode>();
                // Next(5) gives 0 to 4 sample codes. With 0 codes, Next(0) returns 0, which
                // ElementAtOrDefault maps to an empty response.
                int _noOfRandomobjects = Constants.Random.Next(5);
                for (int i = 0; i < _noOfRandomobjects; i++)
                {
                    AnswerCodes.Add(new AdwCode { Description = Utilities.RandomWords(2, 10) });
                }
                SliderSelection = Constants.Random.Next(_noOfRandomobjects);

                NotApplicableCheckbox = new SelectableItemVM()
                {
                    IsSelected = false,
                    Description = "N/A",
                };
            }
        }

        public void ToggleNACheckbox()
        {
            // The notices are raised after the flip so the slider state and displayed text follow
            // the new checkbox value.
            NotApplicableCheckbox.IsSelected = !NotApplicableCheckbox.IsSelected;
            OnPropertyChanged(nameof(SliderEnabled));
            OnPropertyChanged(nameof(SelectedResponse));
        }

        public string GetResponseCode()
        {
            // Uses the same lookup as SelectedResponse but returns the code; an out-of-range index
            // or a null list yields an empty string.
            return NotApplicableCheckbox.IsSelected 
                ? "NA" 
                : AnswerCodes?.ElementAtOrDefault(SliderSelection)?.Code ?? string.Empty;
        }
    }
}
