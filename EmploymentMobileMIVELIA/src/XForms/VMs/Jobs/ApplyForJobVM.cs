/*
 * Drives the screen where a signed-in jobseeker applies for a vacancy: it loads the vacancy, the
 * user's contact details, resumes, cover letters, the conditions-of-use HTML and any employer
 * questions, then posts an application built from the user's choices. Init subscribes to the
 * sign-in message so that ModelUpdated loads data once the user is authenticated, and OnAppearing
 * reloads the document lists on return. Every contact, consent, profile and resume property raises
 * CanSubmitApplication, so the submit state follows Validate as the user edits. SendApplication
 * runs the same Validate with messages shown, then sends the application and navigates back when
 * the server returns a positive id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobQuestions;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Jobs
{
    /// <summary>
    /// View model bound to a VacancyResult; Model.VacancyModel supplies the vacancy id, title and
    /// address used for loading and for the submitted application.
    /// </summary>
    public class ApplyForJobVM : BaseViewModel<VacancyResult>
    {
        #region private vars

        /// <summary>
        /// Questionnaire returned for the vacancy in ModelUpdated; SendApplication reads its
        /// QuestionnaireID, and attaches an answer list only when this is not null.
        /// </summary>
        private JobQuestionnaire _jobQuestionnaire;
        /// <summary>
        /// Each service property calls ServiceFactory.Resolve on every access instead of caching
        /// the instance in a field.
        /// </summary>
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IJobSeekerDocumentService _jobSeekerDocumentService => ServiceFactory.Resolve<IJobSeekerDocumentService>();
        private IJobApplicationService _jobApplicationService => ServiceFactory.Resolve<IJobApplicationService>();
        private IFileStorageService _fileStorageService => ServiceFactory.Resolve<IFileStorageService>();
        #endregion

        #region constructors

        public ApplyForJobVM()
            : base()
        {
            // Sample data for the design-time previewer only; at run time the constructor sets
            // nothing, and the properties stay null or false until ModelUpdated fills them.
            if (DesignMode.IsDesignModeEnabled)
            {
                this.VacancyTitle = Utilities.RandomWords(1, 10);
                this.VacancyId = Utilities.GenerateNumbers(10) ?? "";
                this.VacancyFullAddress = Utilities.GenerateAddress();

                this.AcceptedPrivacyConditions = Utilities.RandomBool();
                this.AcceptedTermsAndConditions = Utilities.RandomBool();
                this.IncludeCareerProfile = Utilities.RandomBool();
                this.IsProfileVisible = Utilities.RandomBool();

                this.SendHomePhone = Utilities.RandomBool();
                this.SendOtherPhone = Utilities.RandomBool();
                this.SendMobilePhone = Utilities.RandomBool();
                this.SendName = Utilities.RandomBool();
                this.SendEmail = Utilities.RandomBool();

                Name = Utilities.RandomWords(1, 3);
                HomePhone = Utilities.GeneratePhone();
                OtherPhone = Utilities.GeneratePhone();
                MobilePhone = Utilities.GenerateMobile();

                HtmlWebViewSource = new HtmlWebViewSource() { Html = HtmlHelper.InjectDeviceViewPort(Utilities.GenerateHtml(1, true)), BaseUrl = this.BaseUrl };

                if (Utilities.RandomBool())
                {
                    Resumes = new ObservableCollection<JobseekerDocumentModel>();

                    // Random.Next(3) gives 0 to 2, so the list gets between one and three sample
                    // items.
                    for (int i = 0; i < (SystemPortable.Constants.Random.Next(3) + 1); i++)
                    {
                        Resumes.Add(new JobseekerDocumentModel { Title = Utilities.GenerateWords(3) });
                    }

                    if (Utilities.RandomBool())
                    {
                        SelectedResume = Utilities.RandomEntryFromList(Resumes);
                    }
                }

                if (Utilities.RandomBool())
                {
                    CoverLetters = new ObservableCollection<JobseekerDocumentModel>();

                    for (int i = 0; i < (SystemPortable.Constants.Random.Next(3) + 1); i++)
                    {
                        CoverLetters.Add(new JobseekerDocumentModel { Title = Utilities.GenerateWords(3) });
                    }

                    if (Utilities.RandomBool())
                    {
                        SelectedCoverLetter = Utilities.RandomEntryFromList(CoverLetters);
                    }
                }

                if (Utilities.RandomBool())
                {
                    Questions = new ObservableCollection<QuestionBaseVM>();

                    for (int i = 0; i < (SystemPortable.Constants.Random.Next(3) + 1); i++)
                    {
                        // Random.Next(1, 4) returns 1, 2 or 3, so each of the three question kinds
                        // can appear.
                        switch (SystemPortable.Constants.Random.Next(1, 4))
                        {
                            case 1:
                                Questions.Add(new QuestionSelectChoiceVM());
                                break;

                            case 2:
                                Questions.Add(new QuestionTextVM());
                                break;

                            case 3:
                                Questions.Add(new QuestionYesNoVM());
                                break;
                        }
                    }
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// A new Command is built on each read; the handler runs SendApplication, which validates
        /// and shows its own error dialogs.
        /// </summary>
        public ICommand SubmitApplication_Touch => new Command(async () => await SendApplication());

        #endregion

        #region exposed properties

        public bool HasQuestions => Questions?.Any() == true;
        /// <summary>
        /// Runs Validate without dialogs, so a binding can enable or disable submission; the
        /// setters below raise this property whenever an input to Validate changes.
        /// </summary>
        public bool CanSubmitApplication => Validate(false);
        /// <summary>
        /// Mirrors the authentication state; it is re-raised only from the sign-in handler set up
        /// in Init.
        /// </summary>
        public bool DisplayForm => AuthenticationController.IsAuthenticated;
        public bool HasResumes => Resumes?.Any() == true;
        public bool HasCoverLetters => CoverLetters?.Any() == true;
        /// <summary>
        /// HTML text whose link uses the in-app navigation preface, so a tap in the web view can
        /// open the resume and cover letter list page.
        /// </summary>
        public string AddAResumeText => "Please add a <a href='" + Employment.Mobile.SystemPortable.Constants.HtmlAppPageNavigationPreface + "ResumeAndCoverLetterList'>" + Utilities.ToUpperFirstChar(SystemPortable.Constants.ResumeWithAccent) + "</a> as it is required to be able to apply for this job.";

        public string BaseUrl { get; set; }
        /// <summary>
        /// Estimated pixel height for the questions area: 60 per text or yes/no question, plus each
        /// select-choice question's ChoiceHeight plus 30. For example, two text questions and one
        /// choice question with ChoiceHeight 90 give 120 + 120 = 240. It is raised only when
        /// Questions is replaced, not when items are added to the collection.
        /// </summary>
        public int QuestionsHeight
        {
            get
            {
                if (Questions?.Any() == true)
                {
                    var height = Questions.Count(a => a is QuestionTextVM || a is QuestionYesNoVM) * 60;
                    var heightSingleChoice = 0;

                    var questions = Questions.Where(a => a is QuestionSelectChoiceVM);

                    if (questions?.Any() == true)
                    {
                        heightSingleChoice = questions.Sum(a => ((QuestionSelectChoiceVM)a).ChoiceHeight + 30);
                    }

                    return height + heightSingleChoice;
                }

                return 0;
            }
        }



        #region vacancy details

        private string _vacancyTitle;

        public string VacancyTitle
        {
            get { return _vacancyTitle; }
            set { SetProperty(ref _vacancyTitle, value); }
        }

        private string _vacancyId;

        public string VacancyId
        {
            get { return _vacancyId; }
            set { SetProperty(ref _vacancyId, value); }
        }

        private string _vacancyFullAddress;

        public string VacancyFullAddress
        {
            get { return _vacancyFullAddress; }
            set { SetProperty(ref _vacancyFullAddress, value); }
        }
        #endregion

        #region contact details
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                // When the name changes, SendName follows whether a name is present; unlike the
                // phones and email, there is no CanToggle flag for the name.
                if (SetProperty(ref _name, value))
                {
                    this.SendName = !string.IsNullOrEmpty(this.Name);
                }
            }
        }

        private string _homePhone;

        public string HomePhone
        {
            get { return _homePhone; }
            set
            {
                if (SetProperty(ref _homePhone, value))
                {
                    // A non-empty phone both ticks its send option and lets the user untick it; an
                    // empty one unticks the option and disables the toggle, so a blank number is
                    // never selected for sending.
                    this.SendHomePhone = this.CanToggleSendHomePhone = !string.IsNullOrEmpty(this.HomePhone);
                }
            }
        }

        private string _mobilePhone;

        public string MobilePhone
        {
            get { return _mobilePhone; }
            set
            {
                if (SetProperty(ref _mobilePhone, value))
                {
                    this.SendMobilePhone = this.CanToggleSendMobilePhone = !string.IsNullOrEmpty(this.MobilePhone);
                }
            }
        }

        private string _otherPhone;

        public string OtherPhone
        {
            get { return _otherPhone; }
            set
            {
                if (SetProperty(ref _otherPhone, value))
                {
                    this.SendOtherPhone = this.CanToggleSendOtherPhone = !string.IsNullOrEmpty(this.OtherPhone);
                }
            }
        }

        private string _email;

        public string Email
        {
            get { return _email; }
            set
            {
                if (SetProperty(ref _email, value))
                {
                    this.SendEmail = this.CanToggleSendEmail = !string.IsNullOrEmpty(this.Email);
                }
            }
        }

        private Portable.JobSeeker.JobSeeker _jobSeekerDetails;

        public Portable.JobSeeker.JobSeeker JobSeekerDetails
        {
            get => _jobSeekerDetails;
            set
            {
                // Copies the details into the contact fields, using empty strings when the details
                // or a field are null. Each copy goes through its own setter, which resets the
                // matching send and toggle flags, so any earlier user choices are overwritten.
                if (SetProperty(ref _jobSeekerDetails, value))
                {
                    this.Name = this.JobSeekerDetails?.Name ?? string.Empty;
                    this.HomePhone = this.JobSeekerDetails?.HomePhoneNumber ?? string.Empty;
                    this.OtherPhone = this.JobSeekerDetails?.OtherPhoneNumber ?? string.Empty;
                    this.MobilePhone = this.JobSeekerDetails?.MobilePhoneNumber ?? string.Empty;
                    this.Email = this.JobSeekerDetails?.EmailAddress ?? string.Empty;
                }
            }
        }

        private bool _sendName;
        public bool SendName
        {
            get => _sendName;
            set
            {
                if (SetProperty(ref _sendName, value))
                {
                    // Validate's contact check reads the send flags, so every change re-raises
                    // CanSubmitApplication for the bound submit control.
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        private bool _sendHomePhone;
        public bool SendHomePhone
        {
            get => _sendHomePhone;
            set
            {
                if (SetProperty(ref _sendHomePhone, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        private bool _sendMobilePhone;
        public bool SendMobilePhone
        {
            get => _sendMobilePhone;
            set
            {
                if (SetProperty(ref _sendMobilePhone, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        private bool _sendOtherPhone;
        public bool SendOtherPhone
        {
            get => _sendOtherPhone;
            set
            {
                if (SetProperty(ref _sendOtherPhone, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        private bool _sendEmail;
        public bool SendEmail
        {
            get => _sendEmail;
            set
            {
                if (SetProperty(ref _sendEmail, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        private bool _canToggleSendHomePhone;
        public bool CanToggleSendHomePhone
        {
            get => _canToggleSendHomePhone;
            set => SetProperty(ref _canToggleSendHomePhone, value);
        }

        private bool _canToggleSendMobilePhone;
        public bool CanToggleSendMobilePhone
        {
            get => _canToggleSendMobilePhone;
            set => SetProperty(ref _canToggleSendMobilePhone, value);
        }

        private bool _canToggleSendOtherPhone;
        public bool CanToggleSendOtherPhone
        {
            get => _canToggleSendOtherPhone;
            set => SetProperty(ref _canToggleSendOtherPhone, value);
        }

        private bool _canToggleSendEmail;
        public bool CanToggleSendEmail
        {
            get => _canToggleSendEmail;
            set => SetProperty(ref _canToggleSendEmail, value);
        }

        #endregion

        #region career-profile

        /// <summary>
        /// When true, a career profile can stand in for a resume in Validate; when false, a resume
        /// is required.
        /// </summary>
        private bool _isProfileVisible;

        public bool IsProfileVisible
        {
            get => _isProfileVisible;
            set
            {
                if (SetProperty(ref _isProfileVisible, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        private bool _includeCareerProfile;

        public bool IncludeCareerProfile
        {
            get => _includeCareerProfile;
            set
            {
                if (SetProperty(ref _includeCareerProfile, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        #endregion

        #region Terms and conditions
        private bool _acceptedTermsAndConditions;

        public bool AcceptedTermsAndConditions
        {
            get => _acceptedTermsAndConditions;
            set
            {
                if (SetProperty(ref _acceptedTermsAndConditions, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        private bool _acceptedPrivacyConditions;

        public bool AcceptedPrivacyConditions
        {
            get => _acceptedPrivacyConditions;
            set
            {
                if (SetProperty(ref _acceptedPrivacyConditions, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }
        #endregion

        #region Resumes and Cover Letters

        private JobseekerDocumentModel _selectedResume;

        public JobseekerDocumentModel SelectedResume
        {
            get => _selectedResume;
            set
            {
                if (SetProperty(ref _selectedResume, value))
                {
                    this.OnPropertyChanged(nameof(this.CanSubmitApplication));
                }
            }
        }

        private JobseekerDocumentModel _selectedCoverLetter;

        public JobseekerDocumentModel SelectedCoverLetter
        {
            get => _selectedCoverLetter;
            set
            {
                // Unlike the resume, the cover letter is optional and is not checked by Validate,
                // so a change does not raise CanSubmitApplication.
                SetProperty(ref _selectedCoverLetter, value);
            }
        }

        private ObservableCollection<JobseekerDocumentModel> _resumes;

        public ObservableCollection<JobseekerDocumentModel> Resumes
        {
            get => _resumes;
            set
            {
                // Replacing the list raises HasResumes so that views bound to it, such as the
                // add-a-resume prompt, update; changes made inside the collection do not raise it.
                if (SetProperty(ref _resumes, value))
                {
                    this.OnPropertyChanged(nameof(this.HasResumes));
                }
            }
        }

        private ObservableCollection<JobseekerDocumentModel> _coverLetters;

        public ObservableCollection<JobseekerDocumentModel> CoverLetters
        {
            get => _coverLetters;
            set
            {
                if (SetProperty(ref _coverLetters, value))
                {
                    this.OnPropertyChanged(nameof(this.HasCoverLetters));
                }
            }
        }

        #endregion

        #region Questions

        private ObservableCollection<QuestionBaseVM> _questions;

        public ObservableCollection<QuestionBaseVM> Questions
        {
            get => _questions;
            set
            {
                if (SetProperty(ref _questions, value))
                {
                    // Both derived values depend on the collection reference, so they are raised
                    // together when Questions is replaced.
                    this.OnPropertyChanged(nameof(this.HasQuestions));
                    this.OnPropertyChanged(nameof(this.QuestionsHeight));
                }
            }
        }


        #endregion

        #region html webview source

        private HtmlWebViewSource _htmlWebViewSource;

        public HtmlWebViewSource HtmlWebViewSource
        {
            get => _htmlWebViewSource;
            set => SetProperty(ref _htmlWebViewSource, value);
        }

        #endregion

        #endregion

        #region override

        public override async Task Init()
        {
            // Removing any earlier subscription first means repeated Init calls leave only one
            // handler for this view model.
            MessagingCenter.Unsubscribe<string>(this, "OAuth.AuthenticationComplete");
            MessagingCenter.Subscribe<string>(this, "OAuth.AuthenticationComplete", async _ =>
            {
                // The handler unsubscribes itself, so one sign-in triggers a single DisplayForm
                // update and one data load for each Init call.
                MessagingCenter.Unsubscribe<string>(this, "OAuth.AuthenticationComplete");
                Log.Verbose($"{nameof(ApplyForJobVM)}.{nameof(Init)}: OAuth.AuthenticationComplete event, IsAuthenticated:{AuthenticationController.IsAuthenticated}");
                this.OnPropertyChanged(nameof(this.DisplayForm));
                await ModelUpdated();
            });
        }

        /// <summary>
        /// Reloads only the document lists, so resumes or cover letters added on another page
        /// appear on return; the rest of the form is left as it is.
        /// </summary>
        public async override Task OnAppearing()
        {
            if (this.Model != null && this.DisplayForm)
            {
                await RefreshResumeAndCoverLetters();
            }
        }

        protected override async Task ModelUpdated()
        {
            // Loading needs both a bound vacancy and a signed-in user; otherwise nothing is
            // fetched and the form keeps its current values.
            if (this.Model != null && this.DisplayForm)
            {
                await _messageService.ExecuteTaskWithProgressDialogAsync("Loading", "Retrieving data ...",
                async () =>
                {
                    VacancyTitle = this.Model.VacancyModel.VacancyTitle;
                    VacancyId = $"{this.Model.VacancyModel.VacancyId}";
                    VacancyFullAddress = this.Model.VacancyModel.FullAddress;

                    // An empty or missing conditions file leaves the existing HtmlWebViewSource
                    // unchanged.
                    var content = await _fileStorageService.LoadFileContentAsync("JobApplyOnlineConditionsOfUse.html");

                    if (!string.IsNullOrEmpty(content))
                    {
                        HtmlWebViewSource = new HtmlWebViewSource() { Html = HtmlHelper.InjectDeviceViewPort(HtmlHelper.PerformKnownUrlReplacements(content)), BaseUrl = this.BaseUrl };
                    }

                    var jobSeeker = await _jobSeekerService.GetJobSeekerDetails();
                    // Setting the details here fills the contact fields and resets their send
                    // flags before the documents and questions load.
                    this.JobSeekerDetails = jobSeeker;

                    await RefreshResumeAndCoverLetters();

                    this._jobQuestionnaire = await _jobApplicationService.GetApplicationQuestions(Model.VacancyModel.VacancyId);

                    if (this._jobQuestionnaire?.Questions?.Any() == true)
                    {
                        var questions = new List<QuestionBaseVM>();

                        foreach (JobQuestion question in this._jobQuestionnaire.Questions)
                        {
                            // Local function used as the sort key: the display order stored for an
                            // answer code, or an empty string when the code has none.
                            string GetOrder(AdwCode a)
                            {
                                return question.AnswerOrders.GetValueOrDefault(a.Code) ?? string.Empty;
                            }

                            // Maps question type codes to view models; a code other than TXT, YNS
                            // or RDI adds nothing, so that question is neither shown nor answered.
                            switch (question.QuestionTypeCode)
                            {
                                case "TXT":
                                    questions.Add(new QuestionTextVM
                                    {
                                        JobAnswer = new JobQuestionAnswer { QuestionId = question.QuestionId },
                                        JobQuestion = question,
                                        Question = question.QuestionText,
                                        Placeholder = "Please enter an answer"
                                    });
                                    break;

                                case "YNS":
                                    questions.Add(new QuestionYesNoVM
                                    {
                                        JobAnswer = new JobQuestionAnswer { QuestionId = question.QuestionId },
                                        JobQuestion = question,
                                        Question = question.QuestionText,
                                        Answer = true
                                    });
                                    break;

                                case "RDI":
                                    // Loads the answer options for the question's answer set, one
                                    // call per choice question, inside the same progress dialog.
                                    var choices = await _adwService.GetRelatedCodes("EQAS", question.AnswerSetCode);
                                    questions.Add(new QuestionSelectChoiceVM
                                    {
                                        JobAnswer = new JobQuestionAnswer { QuestionId = question.QuestionId },
                                        JobQuestion = question,
                                        Question = question.QuestionText,

                                        Choices = new ObservableCollection<AdwCode>(choices.OrderByDescending(GetOrder))
                                    });
                                    break;
                            }
                        }

                        // Questions is set before the pages are initialised, which raises
                        // HasQuestions and QuestionsHeight once for the whole set.
                        this.Questions = new ObservableCollection<QuestionBaseVM>(questions);

                        foreach (var question in this.Questions)
                        {
                            // Each question view model is registered and initialised in turn; each
                            // await finishes before the next question starts.
                            await AddAndInitVMPage(question);
                        }
                    }
                });
            }
        }

        #endregion

        #region naviagtion

        private async Task SendApplication()
        {
            // Passing true shows the failing rule's message in a dialog and stops the submission.
            if (this.Validate(true))
            {
                var application = new Employment.Mobile.MIVELIA.Portable.Models.JobApplyOnline()
                {
                    JobID = Model.VacancyModel.VacancyId,
                    IncludeEmail = this.SendEmail,
                    IncludeHomePhone = this.SendHomePhone,
                    IncludeMobilePhone = this.SendMobilePhone,
                    IncludeOtherPhone = this.SendOtherPhone,
                    IncludeCareerProfile = this.IncludeCareerProfile,
                    CoverLetterID = SelectedCoverLetter?.Id ?? 0,
                    ResumeID = SelectedResume?.Id ?? 0
                };

                if (this._jobQuestionnaire != null)
                {
                    application.QuestionnaireID = _jobQuestionnaire.QuestionnaireID;
                    // A questionnaire always gets an answer list, even an empty one; only
                    // questions whose HasAnswer returns true add an entry.
                    application.Answers = new List<Employment.Mobile.MIVELIA.Portable.Models.JobQuestions.JobQuestionAnswer>();

                    if (this.Questions?.Any() == true)
                    {
                        foreach (var question in this.Questions)
                        {
                            if (question.HasAnswer())
                            {
                                application.Answers.Add(new JobQuestionAnswer
                                {
                                    QuestionId = question.JobQuestion.QuestionId,
                                    AnswerOptionCode = question.JobAnswer.AnswerOptionCode,
                                    AnswerText = question.JobAnswer.AnswerText
                                });
                            }
                        }
                    }
                }

                try
                {
                    // The analytics event is recorded before the save runs, so it is sent even
                    // when the save fails or returns no id.
                    _trackService.TrackEvent("applied_for_in_app_job", new Dictionary<string, string>() { { "vacancy_id", $"{this.Model.VacancyModel.VacancyId}" } });
                    await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Saving ...",
                       async () =>
                       {
                           int id = await _jobSeekerService.ApplyJobOnline(application);

                           // Only a positive id counts as success; any other value closes the
                           // progress dialog with no message, and the user stays on the form.
                           if (id > 0)
                           {
                               await _messageService.DisplayAlertMessageDialogForResult("Success", "Your application has been successfully sent to the employer.", string.Empty, "OK");

                               // Marks every dashboard cache section for refresh and broadcasts a
                               // jobs-changed message, so other screens reload before the user
                               // returns to them.
                               _jobSeekerService.DashboardCacheUpdateFor = Portable.Models.DashboardItems.DashboardCacheUpdateFor.All;
                               Xamarin.Forms.MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");

                               _navigateToScreen.GoBack();
                           }
                       });
                }
                catch (Exception ex)
                {
                    // Shows the exception text for any exception that reaches this handler.
                    _messageService.DisplayAlertMessageDialog("Error", ex.Message);
                }
            }
        }

        #endregion

        #region validation
        /// <summary>
        /// Checks the rules in a fixed order, and each failing check replaces the message before
        /// it, so the last failure is the one shown. For example, with no resume and the privacy
        /// box unticked, only the privacy message appears. In design mode the result is random.
        /// </summary>
        bool Validate(bool showErrorMessage = true)
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                return Utilities.RandomBool();
            }

            string error = string.Empty;
            // The contact rule applies only when IsSensitive is exactly false; with no details
            // loaded the comparison with false fails, so the rule is skipped.
            if (this.JobSeekerDetails?.IsSensitive == false && !this.SendEmail && !this.SendHomePhone && !this.SendMobilePhone && !this.SendOtherPhone)
            {
                error = "You must select at least one phone number or email";
            }

            if (this.IsProfileVisible)
            {
                // With a visible profile, a career profile or a resume is enough; both missing
                // fails.
                if (!this.IncludeCareerProfile && this.SelectedResume == null)
                {
                    error = $"You must select a {SystemPortable.Constants.ResumeWithAccent} and/or a career profile. You can upload {SystemPortable.Constants.ResumeWithAccent}s on the {Utilities.ToUpperFirstChar(SystemPortable.Constants.ResumeWithAccent)} page.";
                }
            }
            else
            {
                if (SelectedResume == null)
                {
                    error = $"You must select a {SystemPortable.Constants.ResumeWithAccent}. You can upload {SystemPortable.Constants.ResumeWithAccent}s on the {Utilities.ToUpperFirstChar(SystemPortable.Constants.ResumeWithAccent)} page.";
                }
            }

            if (!this.AcceptedTermsAndConditions)
            {
                error = "You must read and agree with the conditions of use.";
            }

            if (!this.AcceptedPrivacyConditions)
            {
                error = "You must confirm that you have read the privacy statement.";
            }

            if (!string.IsNullOrEmpty(error))
            {
                if (showErrorMessage)
                {
                    _messageService.DisplayAlertMessageDialog(string.Empty, error);
                }
                return false;
            }

            return true;
        }
        #endregion
        #region navigation
        public void WebViewNavigating(WebNavigatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Url))
            {
                // The parsed Uri is not used later; only the string test below decides the
                // outcome.
                var uri = new Uri(e.Url);

                // Local file URLs, such as links within the loaded conditions page, stay in the
                // web view; any other URL is cancelled and opened on the device with the tracking
                // labels.
                if (!e.Url.StartsWith("file:///", StringComparison.Ordinal))
                {
                    e.Cancel = true;
                    Utilities.OpenUrlOnDevice(e.Url, "ApplyForJob", "Job_External_Url");
                }
            }
        }
        #endregion

        #region private methods

        private async Task RefreshResumeAndCoverLetters()
        {
            // A fresh token source is made for each call, and this method never cancels it.
            var cts = new System.Threading.CancellationTokenSource();

            var list = await _jobSeekerDocumentService.GetResumeAndCoverLetterListAsync(cts.Token);

            // A null result keeps the current collections; otherwise both are replaced, which
            // raises HasResumes and HasCoverLetters.
            if (list != null)
            {
                this.Resumes = new ObservableCollection<JobseekerDocumentModel>(list.ResumeList);
                this.CoverLetters = new ObservableCollection<JobseekerDocumentModel>(list.CoverLetterList);
            }
        }

        #endregion
    }
}
