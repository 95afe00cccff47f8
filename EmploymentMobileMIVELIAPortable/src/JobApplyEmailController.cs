/*
 * Drives the apply-by-email screen for one job. LoadData fills the view with the job's ID, title
 * and location and loads the user's resume and cover letter titles. SendEmail validates the form,
 * attaches the chosen documents and submits the application. The title arrays given to the view
 * are built in the same order as the lists in _resumeAndCoverLetter, so the selected indexes from
 * the view map straight back to document IDs. LoadData must have completed before SendEmail can
 * attach a resume.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobApplyEmailController
    {
        private IJobApplyEmailView _view;
        private long _jobID;
        /// <summary>
        /// Holds the document lists returned by LoadData; SendEmail reads IDs and titles from it by
        /// index.
        /// </summary>
        private ResumeAndCoverLetter _resumeAndCoverLetter;

        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IJobSeekerDocumentService _jobSeekerDocumentService => ServiceFactory.Resolve<IJobSeekerDocumentService>();
        private IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();

        public JobDetails JobDetails { get; private set; }

        public JobApplyEmailController(IJobApplyEmailView view)
        {
            _view = view;
        }

        public async Task LoadData(JobDetails jobData)
        {
            _jobID = jobData.JobID;
            JobDetails = jobData;
            _view.JobID = jobData.JobID.ToString();
            _view.JobName = jobData.Title;
            _view.JobLocation = jobData.Location;
            // The same token source goes to both the document service call and the progress
            // dialog.
            var cts = new CancellationTokenSource();

            if (_view != null)
            {
                // A cancelled load is caught and ignored, leaving _resumeAndCoverLetter as it was.
                try
                {
                    await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Loading data...", async () =>
                    {
                        _resumeAndCoverLetter = await _jobSeekerDocumentService.GetResumeAndCoverLetterListAsync(cts.Token);
                    }, null, cts);

                    if (_resumeAndCoverLetter != null)
                    {
                        // Only titles are shown; the IDs stay in _resumeAndCoverLetter for
                        // SendEmail.
                        _view.ResumeList = _resumeAndCoverLetter.ResumeList.Select(r => r.Title).ToArray();
                        _view.CoverLetterList = _resumeAndCoverLetter.CoverLetterList.Select(c => c.Title).ToArray();

                        // With no resumes the user is told where to upload one; Validate blocks
                        // sending while no resume index is selected.
                        if (_resumeAndCoverLetter.ResumeList.Length == 0)
                        {
                            _messageService.DisplayAlertMessageDialog("",
                                $"No {Constants.ResumeWithAccent} available. You can upload {Constants.ResumeWithAccent}s on the {Constants.ResumeWithAccent.ToUpperFirstChar()} page.",
                                false);
                        }
                        // An empty cover letter list only changes the label, since Validate does
                        // not require a cover letter.
                        if (_resumeAndCoverLetter.CoverLetterList.Length == 0)
                        {
                            _view.CoverLetterLabel = "No cover letter";
                        }
                    }
                    else
                    {
                        _messageService.DisplayAlertMessageDialog("", $"Unable to retrieve {Constants.ResumeWithAccent} and cover letter list. Please try again later", false);
                    }
                }
                catch (OperationCanceledException)
                { }
            }
        }

        public async Task<bool> SendEmail()
        {
            // Stays null unless the service call completes; null means nothing was confirmed, and
            // SendEmail then returns false without a message.
            bool? isJobOpen = null;
            // The agent address falls back to an empty string when no job details were loaded.
            var application = new JobApplyEmail
            {
                JobID = _jobID,
                Email = _view.EmailAddress,
                Name = _view.Name,
                Phone = _view.Phone,
                AgentEmailAddress = JobDetails != null ? JobDetails.AgentEmailAddr : string.Empty,
                AdditionalInfo = _view.AdditionalInfo
            };

            if (Validate())
            {
                // A negative index means nothing is selected; Validate already rejects a missing
                // resume, so only the cover letter can be skipped here.
                if (_view.SelectedResumeIndex >= 0)
                {
                    application.ResumeID = _resumeAndCoverLetter.ResumeList[_view.SelectedResumeIndex].Id;
                    application.ResumeTitle = _resumeAndCoverLetter.ResumeList[_view.SelectedResumeIndex].Title;
                }
                if (_view.SelectedCoverLetterIndex >= 0)
                {
                    application.CoverLetterID = _resumeAndCoverLetter.CoverLetterList[_view.SelectedCoverLetterIndex].Id;
                    application.CoverLetterTitle = _resumeAndCoverLetter.CoverLetterList[_view.SelectedCoverLetterIndex].Title;
                }

                try
                {
                    await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Sending ...", async () =>
                    {
                        isJobOpen = await _jobSeekerService.ApplyJobEmail(application);
                    });
                    // True means the job is still open, and false means the email went but the
                    // vacancy has since closed; both count as success once the user dismisses the
                    // dialog.
                    if (isJobOpen != null)
                    {
                        if ((bool)isJobOpen)
                        {
                            await _messageService.DisplayAlertMessageDialogForResult("", "Email sent successfully.", string.Empty, "OK", false);
                        }
                        else
                        {
                            await _messageService.DisplayAlertMessageDialogForResult("", "Email sent successfully. Please note: This vacancy has been closed by the Employer since you viewed it. Your application may or may not be considered depending on the reason the Vacancy was closed.", string.Empty, "OK", false);
                        }
                        return true;
                    }
                }
                catch (Exception exc)
                {
                    // Any failure while sending is shown with the exception's message, and the
                    // method returns false.
                    _messageService.DisplayAlertMessageDialog("Error", exc.Message, false);
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the fields in a fixed order and reports only the first problem in an error
        /// dialog; an empty name together with a malformed email reports only the email.
        /// </summary>
        private bool Validate()
        {
            var errorMessage = string.Empty;

            if (string.IsNullOrEmpty(_view.EmailAddress))
            {
                errorMessage = "Email is mandatory";
            }
            else if (!HtmlHelper.IsValidEmailAddress(_view.EmailAddress))
            {
                errorMessage = "Please enter a valid email address";
            }
            else if (string.IsNullOrEmpty(_view.Name))
            {
                errorMessage = "Name is mandatory";
            }
            else if (string.IsNullOrEmpty(_view.Phone))
            {
                errorMessage = "Phone is mandatory";
            }
            else if (_view.SelectedResumeIndex < 0)
            {
                errorMessage = $"No {Constants.ResumeWithAccent}s available. You can upload {Constants.ResumeWithAccent}s on the {Constants.ResumeWithAccent.ToUpperFirstChar()} page.";
            }
            else if (string.IsNullOrEmpty(_view.AdditionalInfo))
            {
                errorMessage = "Please enter your comments";
            }

            var isValid = string.IsNullOrEmpty(errorMessage);
            if (!isValid)
            {
                _messageService.DisplayAlertMessageDialog("Error", errorMessage, false);
            }

            return isValid;
        }
    }
}
