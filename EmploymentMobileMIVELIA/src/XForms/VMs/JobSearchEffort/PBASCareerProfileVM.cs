/*
 * Runs a career profile declaration screen where the user can claim points for reviewing their
 * career profile. Tapping toggles acceptance of the declaration. Submitting asks the points
 * service to record a career profile update, and on success it flags the job-activity dashboard
 * cache for refresh. It then broadcasts a jobs-changed message and a close message through
 * MessagingCenter. The two HTML texts are built on each read from PointsValue and
 * AssignedCareerProfileThisPeriod, whose setters raise a change notice for Introduction so bound
 * views re-render.
 */
using System;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using Microsoft.Extensions.Logging;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class PBASCareerProfileVM : BaseViewModel
    {
        bool _assignedCareerProfileThisPeriod;
        bool _acceptedDeclaration;
        int _pointsValue;
        /// <summary>
        /// Resolved from ServiceFactory on every access rather than held in the field.
        /// </summary>
        IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        IPointsService _pointsService => ServiceFactory.Resolve<IPointsService>();

        #region Commands
        /// <summary>
        /// Flipping AcceptedDeclaration is also what the save command's canExecute reads.
        /// </summary>
        public ICommand Touch_ToggleAcceptDeclaration => new Command(() => { AcceptedDeclaration = !AcceptedDeclaration; });

        /// <summary>
        /// OnSubmittedActivationTask checks AcceptedDeclaration again, so running the command while
        /// it is false does nothing.
        /// </summary>
        public ICommand Touch_SaveCareerProfile => new Command(async () => await OnSubmittedActivationTask(), () => AcceptedDeclaration);

        /// <summary>
        /// Only asks the host to close the display; nothing is sent to the points service.
        /// </summary>
        public ICommand Touch_CancelCareerProfileDeclaration => new Command(() => { MessagingCenter.Send("GenericStringSource", "JobSearchEffort.ClosePBASCareerProfileDisplay"); });

        #endregion

        #region UI properties
        /// <summary>
        /// The viewport meta tag is prefixed only when running on iOS; other platforms get the bare
        /// text.
        /// </summary>
        public string AlreadyHavePoints => $"{(Device.RuntimePlatform == "iOS" ? HtmlHelper.DeviceViewportMetaTag : string.Empty)}" +
            "Keeping your career profile up to date is a great way to let employers know about your latest skills. " +
            "But, you already got your points for doing it this reporting period. You can report career profile points again next month.";

        /// <summary>
        /// PointsValue appears three times, e.g. with 10 each bullet reads "get 10 points"; the
        /// declaration paragraph is added only while AssignedCareerProfileThisPeriod is false.
        /// </summary>
        public string Introduction => $"{(Device.RuntimePlatform == "iOS" ? HtmlHelper.DeviceViewportMetaTag : string.Empty)}" +
            "<strong>Two ways to earn points with your career profile.</strong>\r\n" +
            $"<p>You can get {PointsValue} points one time each reporting period for updating or reviewing your career profile.</p>\r\n" +
            "<ul>\r\n" +
                $"    <li>Update your career profile in any section - skills, about me, etc and automatically get {PointsValue} points.</li>\r\n" +
                $"    <li>Review your career profile, then come here and accept the declaration. Get {PointsValue} points.</li>\r\n" +
            $"</ul>\r\n" +
            $"{(AssignedCareerProfileThisPeriod ? string.Empty : "<p><br/>I understand that if the information I have recorded is not true and correct, my payment may be held up, reduced or cancelled.</p>")}";

        /// <summary>
        /// Introduction is notified too because its declaration paragraph depends on this flag;
        /// nothing is raised when the value is unchanged.
        /// </summary>
        public bool AssignedCareerProfileThisPeriod { get { return _assignedCareerProfileThisPeriod; } set { if (SetProperty(ref _assignedCareerProfileThisPeriod, value)) { OnPropertyChanged(nameof(Introduction)); } } }
        public bool AcceptedDeclaration { get { return _acceptedDeclaration; } set { SetProperty(ref _acceptedDeclaration, value); } }
        /// <summary>
        /// Introduction embeds this value, so it is re-notified whenever the points change.
        /// </summary>
        public int PointsValue { get { return _pointsValue; } set { if (SetProperty(ref _pointsValue, value)) { OnPropertyChanged(nameof(Introduction)); } } }
        #endregion

        #region Constructors
        public PBASCareerProfileVM()
        {
            // Sample data for the designer only; at runtime the three values keep their defaults
            // (0, false, false) until a caller sets them.
            if (DesignMode.IsDesignModeEnabled)
            {
                // Next(5, 25) excludes the upper bound, giving 5 to 24.
                PointsValue = Constants.Random.Next(5, 25);
                AcceptedDeclaration = Utilities.RandomBool();
                AssignedCareerProfileThisPeriod = Utilities.RandomBool();
            }
        }
        #endregion

        #region Private Methods
        async System.Threading.Tasks.Task OnSubmittedActivationTask()
        {
            if (AcceptedDeclaration)
            {
                _messageService.ShowProgress("Saving");
                
                Log.Verbose($"{nameof(PBASCareerProfileVM)}.{nameof(OnSubmittedActivationTask)}:");

                // AcceptedDeclaration is always true at this point, since the enclosing check
                // requires it.
                var created = await _pointsService.CreateCareerProfileUpdate(AcceptedDeclaration);
                if (created)
                {
                    _messageService.HideProgress();

                    //update the cache
                    _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobActivity;

                    //mark the main to update
                    MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");

                    //close
                    MessagingCenter.Send("GenericStringSource", "JobSearchEffort.ClosePBASCareerProfileDisplay");
                }
                else 
                {
                    // On a false result the dialog is shown and the display stays open, so the
                    // user can submit again.
                    _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobsearch-portal.example.", true);
                }
            }
        }

        #endregion
    }
}
