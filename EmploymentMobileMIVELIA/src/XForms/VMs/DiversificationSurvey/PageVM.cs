/*
 * Backs a survey page where the user picks answers from a server-supplied list, or a final
 * free-text "Other" entry, and saves them as a declaration. Init loads the list and appends the
 * "Other" entry. It then fetches any earlier declaration and preselects its answers.
 * ProcessSelection runs from Init and from SelectionChangedCommand: it copies SelectedQuestions
 * into each question's IsSelected flag, sets IsOtherSelected and re-raises CanSubmit. Submit turns
 * the selection into a declaration, then navigates back on success or shows an error.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Diversification;
using Employment.Mobile.MIVELIA.XForms.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.XForms.VMs.DiversificationSurvey
{
    public class PageVM : BaseViewModel
    {
        /// <summary>
        /// The expression body calls Resolve on every access; nothing is cached in a field.
        /// </summary>
        private IJobEffortService _jobEffortService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<IJobEffortService>();

        /// <summary>
        /// A new Command is built on each get, and its lambda awaits Submit.
        /// </summary>
        public ICommand SubmitForm => new Command(async () => await Submit());

        public ICommand SelectionChangedCommand => new Command(() => ProcessSelection());

        /// <summary>
        /// If one list answer is picked and "Other" is not, this is true. If "Other" is picked with
        /// OtherAnswer empty, it is false even when other answers are picked. Typing text then
        /// makes it true.
        /// </summary>
        public bool CanSubmit => (SelectedQuestions?.Any() == true && !IsOtherSelected)
            || (IsOtherSelected && !string.IsNullOrEmpty(OtherAnswer));

        #region Bindable properties

        private string _introduction;
        public string Introduction
        {
            get => _introduction;
            set => SetProperty(ref _introduction, value);
        }

        private ObservableCollection<DiversificationQuestion> _questions;
        public ObservableCollection<DiversificationQuestion> Questions
        {
            get => _questions;
            set => SetProperty(ref _questions, value);
        }

        /// <summary>
        /// Items are held as object, and ProcessSelection and Submit cast each one back to
        /// DiversificationQuestion. Anything else put here throws InvalidCastException there.
        /// </summary>
        private ObservableCollection<object> _selectedQuestions;
        public ObservableCollection<object> SelectedQuestions
        {
            get => _selectedQuestions;
            set => SetProperty(ref _selectedQuestions, value);
        }

        private string _otherAnswer;
        public string OtherAnswer
        {
            get => _otherAnswer;
            set
            {
                // CanSubmit is re-raised only when SetProperty reports a change, so typing alone
                // can enable or disable submission.
                if (SetProperty(ref _otherAnswer, value))
                {
                    OnPropertyChanged(nameof(CanSubmit));
                }
            }
        }

        /// <summary>
        /// The setter does not raise CanSubmit; ProcessSelection does that after setting this flag.
        /// </summary>
        private bool _isOtherSelected;
        public bool IsOtherSelected
        {
            get => _isOtherSelected;
            set => SetProperty(ref _isOtherSelected, value);
        }

        #endregion

        public PageVM()
        {
            Title = "Reporting your effort";

            // Fills design-time previews with eleven sample questions. Each has random text cut to
            // 150 or 35 characters and a random selected state.
            if (DesignMode.IsDesignModeEnabled)
            {
                Questions = new ObservableCollection<DiversificationQuestion>()
                {
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                    new DiversificationQuestion {AdwCode = new AdwCode { Description = Utilities.Truncate(Utilities.GenerateSentences(1, " "), Utilities.RandomBool(0.5) ? 150 : 35, "...") }, IsSelected = Utilities.RandomBool(0.5)},
                };
            }
        }

        public override async Task Init()
        {
            // The text uses CRLF pairs as paragraph breaks and embeds HTML anchor elements, so it
            // must be shown by something that renders that markup.
            Introduction = $"If you've applied for lots of jobs but haven't got an interview, you might need to review your resume and the types of jobs you're applying for.\r\n\r\n{Convert.ToChar(183)} <a href='https://findajob.blog/category/resume-and-job-applications/'>Resume and application tips</a>\r\n\r\n{Convert.ToChar(183)} <a href='https://www.youtube.com/playlist?list=PLx3iudFTlgBUKp3HXx4PFaKRi_aUZsxWd'>Resume advice playlist</a>\r\n\r\nIf you're getting interviews but you're not getting a job, practicing your interview techniques could give you an advantage.\r\n\r\n{Convert.ToChar(183)} <a href='https://www.youtube.com/playlist?list=PLx3iudFTlgBXpZ9aGXD6AW6vZBQ_3VO-0'>Interview practice videos</a>\r\n\r\n{Convert.ToChar(183)} <a href='https://findajob.blog/category/interviews/'>Interview tips and advice</a>\r\n";

            // The code string and both flags are passed through unchanged; the result is a list of
            // AdwCode items.
            var diversificationQuestions = await _adwService.GetAdwCodes("6MSQ", true, true);

            // A null or empty list goes to the else branch, which alerts the user and leaves the
            // page.
            if (diversificationQuestions?.Any() == true)
            {
                Questions = new ObservableCollection<DiversificationQuestion>(diversificationQuestions.Select(li => new DiversificationQuestion { AdwCode = li }));
                // The free-text option is appended last, and the restore step below relies on that
                // position via LastOrDefault.
                Questions.Add(new DiversificationQuestion { AdwCode = new AdwCode(string.Empty, "Other") });

                // A fresh collection is created before restoring, so answers from an earlier Init
                // are not carried over.
                SelectedQuestions = new ObservableCollection<object>();

                var data = await _jobEffortService.GetDiversificationDeclaration();

                if (data != null)
                {
                    // Each saved code selects the first question with an equal Code. Codes with no
                    // match are skipped, and a code saved twice adds its question twice.
                    foreach (var answer in data.DiversificationDeclarationOptions)
                    {
                        var foundQuestion = Questions.FirstOrDefault(a => a.AdwCode.Code.Equals(answer));

                        if (foundQuestion != null)
                        {
                            SelectedQuestions.Add(foundQuestion);
                        }
                    }

                    OtherAnswer = data.TextAnswer;

                    // A saved text answer means "Other" was chosen. Selecting the last entry makes
                    // ProcessSelection set IsOtherSelected, so Submit keeps the text.
                    if (!string.IsNullOrEmpty(OtherAnswer))
                    {
                        SelectedQuestions.Add(Questions.LastOrDefault());
                    }

                    // Runs only when a saved declaration exists; otherwise every IsSelected flag
                    // keeps its default.
                    ProcessSelection();
                }
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", true);

                _navigateToScreen.GoBack();
            }
        }

        private void ProcessSelection()
        {
            // Any selected item whose Description is "Other" counts as the free-text option.
            IsOtherSelected = SelectedQuestions?.Any(a => ((DiversificationQuestion)a).AdwCode.Description.Equals("Other")) == true;

            foreach (var question in Questions)
            {
                // Matching is by Code. With codes {A, C} selected, A and C get true and B gets
                // false. Questions must already be set, or this loop throws.
                question.IsSelected = SelectedQuestions?.Any(a => ((DiversificationQuestion)a).AdwCode.Code.Equals(question.AdwCode.Code)) == true;
            }

            // Raised here because IsOtherSelected and the selection change without notifying
            // CanSubmit themselves.
            OnPropertyChanged(nameof(CanSubmit));
        }

        private async Task Submit()
        {
            // Text typed under "Other" is dropped once "Other" is deselected, even though
            // OtherAnswer still holds it.
            var diversificationDeclaration = new DiversificationDeclaration
            {
                DiversificationDeclarationOptions = null,
                TextAnswer = IsOtherSelected ? OtherAnswer : string.Empty,
                CreatedOn = DateTimeHelper.CurrentDateTime
            };

            // With no selection, the options stay null rather than an empty sequence.
            if (SelectedQuestions?.Any() == true)
            {
                // Entries with an empty Code are filtered out, so an answer with no code is sent
                // only through TextAnswer. The LINQ query is lazy and reads SelectedQuestions when
                // it is enumerated.
                diversificationDeclaration.DiversificationDeclarationOptions = SelectedQuestions.Where(b => !string.IsNullOrEmpty(((DiversificationQuestion)b).AdwCode.Code)).Select(a => ((DiversificationQuestion)a).AdwCode.Code);
            }

            var result = await _jobEffortService.CreateDiversificationDeclaration(diversificationDeclaration);

            // A null result keeps the user on the page with an error, so they can submit again.
            if (result != null)
            {
                _navigateToScreen.GoBack();
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", false);
            }
        }
    }
}
