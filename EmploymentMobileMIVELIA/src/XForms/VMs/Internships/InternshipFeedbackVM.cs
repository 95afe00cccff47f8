/*
 * Builds the internship feedback questionnaire and posts the answers. Init loads the published
 * questions and fetches the rating answer codes. It orders those codes through a related-code
 * table, drops NA, and wraps each question in an InternshipFeedbackItemVM that shares that one
 * ordered list. SubmitFeedback fetches the agreement's feedback records and takes the first of the
 * matching type. It replaces that record's responses with one per question, read from the item
 * view models, and posts it. A popup and back navigation follow success; an error dialog follows
 * anything else. Init must run first, since submission reads both _feedbackQuestions and
 * InternshipFeedbackItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.CMS;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Internships
{
    public class InternshipFeedbackVM : BaseViewModel<InternshipAgreement>
    {
        private List<PublishedListItem> _feedbackQuestions;
        /// <summary>
        /// The service is resolved from the factory on every access, not cached.
        /// </summary>
        private IInternshipService _internshipService { get { return ServiceFactory.Resolve<IInternshipService>(); } }
        public ICommand SubmitCommand { get { return new Command(async () => await SubmitFeedback()); } }

        private ObservableCollection<InternshipFeedbackItemVM> _internshipFeedbackItems;
        public ObservableCollection<InternshipFeedbackItemVM> InternshipFeedbackItems
        {
            get { return _internshipFeedbackItems; }
            set { SetProperty(ref _internshipFeedbackItems, value); }
        }
        private ObservableCollection<AgreementInternshipFeedbackItem> _agreementInternshipFeedbackItems;
        public ObservableCollection<AgreementInternshipFeedbackItem> AgreementInternshipFeedbackItems
        {
            get { return _agreementInternshipFeedbackItems; }
            set { SetProperty(ref _agreementInternshipFeedbackItems, value); }
        }

        public override async Task Init()
        {
            // Questions are kept sorted by DisplayOrder from highest to lowest. The field is null
            // when the service returns null.
            _feedbackQuestions = (await _cmsService.GetPublishedList("IFQJ"))?.OrderByDescending(i => i.DisplayOrder)?.ToList();

            var feedbackItemList = new List<InternshipFeedbackItemVM>();
            // With no questions, the answer codes are never fetched, but an empty collection is
            // still assigned below.
            if (_feedbackQuestions?.Any() ?? false)
            {
                var answerCodes = await _adwService.GetAdwCodes("IRV", true, true);

                var answerCodesOrder = await _adwService.ListAllRelatedCodes("IRSO", true);

                // Each code is sorted by the SubordinateValue of the related entry whose
                // DominantValue equals its Code. A code with no such entry gets a null key, which
                // the default comparer puts before non-null keys.
                var answerOrder = answerCodes?.OrderBy(a => answerCodesOrder?.FirstOrDefault(c => c.DominantValue == a.Code)?.SubordinateValue).ToList();
                // NA is removed from the slider because the N/A checkbox already produces the "NA"
                // response code.
                answerOrder?.RemoveAll(a => a.Code == "NA");

                foreach (var question in _feedbackQuestions)
                {
                    // Every item receives the same list instance, so changing that list would
                    // change the choices for all questions.
                    feedbackItemList.Add(new InternshipFeedbackItemVM() { Question = question.Value, AnswerCodes = answerOrder, NotApplicableCheckbox = new SelectableItemVM() { Description = "N/A", HasSeparator = false } });
                }
            }
            InternshipFeedbackItems = new ObservableCollection<InternshipFeedbackItemVM>(feedbackItemList);

        }

        public async Task SubmitFeedback()
        {
            var success = false;

            await _messageService.ExecuteTaskWithProgressDialogAsync("Saving", "Saving ...", async () =>
            {
                // The referral id is formatted into a string for the lookup. Only the first record
                // whose FeedbackTypeCode matches "JSK", ignoring case, is used; if none matches,
                // nothing is posted and the error path follows.
                var agreementInternshipFeedbackItem = (await _internshipService.GetInternshipAgreementFeedbackItems($"{Model.AgreementReferralId}"))?.FirstOrDefault(f => f.FeedbackTypeCode.Equals("JSK", StringComparison.OrdinalIgnoreCase));
                if (agreementInternshipFeedbackItem != null)
                {
                    // Existing responses are cleared so a resubmission replaces earlier answers
                    // instead of appending to them.
                    agreementInternshipFeedbackItem.Responses.Clear();
                    if (_feedbackQuestions?.Any() ?? false)
                    {
                        foreach (var question in _feedbackQuestions)
                        {
                            // The answer is matched to its item by question text, not code. If two
                            // questions share the same text, both take the first item's answer. A
                            // question with no matching item gets a null ResponseCode.
                            agreementInternshipFeedbackItem.Responses.Add(new AgreementInternshipFeedbackResponse()
                            {
                                AggreementInternshipFeedbackId = agreementInternshipFeedbackItem.AgreementInternshipFeedbackItemId,
                                QuestionCode = question.Code,
                                ResponseCode = InternshipFeedbackItems.FirstOrDefault(i => i.Question == question.Value)?.GetResponseCode()
                            });
                        }
                        var savedAgreementInternshipFeedbackItem = await _internshipService.PostInternshipFeedback(agreementInternshipFeedbackItem);
                        // Success is set only by a non-null result from the post; every earlier
                        // exit leaves it false.
                        if (savedAgreementInternshipFeedbackItem != null) success = true;
                    }
                }
            });

            // The outcome is checked after the progress dialog's task has finished, so the popup
            // or alert appears once saving is done.
            if (success)
            {
                _messageService.DisplayPopupMessage("Feedback Submitted");
                _navigateToScreen.GoBack();
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobs-portal.example.", false);
            }
        }
    }
}
