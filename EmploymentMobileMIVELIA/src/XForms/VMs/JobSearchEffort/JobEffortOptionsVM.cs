/*
 * Provides the add-job and upload-evidence actions and two bindable flags that the view can use to
 * show them. Each command calls a virtual method that sends a parameterless MessagingCenter
 * message with a string sender, so subscribers must use the string sender type. Subclasses can
 * override either method to change the action.
 */
using System.Windows.Input;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable.Helpers;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class JobEffortOptionsVM : DashboardBaseVM
    {
        #region Fields

        private bool _isCurrentApplicationPeriod;
        private bool _canUploadEvidence;

        #endregion

        #region Properties

        public ICommand TouchAddAJobCommand => new Command(() => AddAManualJob());

        public ICommand TouchUploadEvidenceCommand => new Command(() => UploadEvidence());

        /// <summary>
        /// SetProperty raises a change notification so bound controls update when this or
        /// CanUploadEvidence is set.
        /// </summary>
        public bool IsCurrentApplicationPeriod
        {
            get { return _isCurrentApplicationPeriod; }
            set { SetProperty(ref _isCurrentApplicationPeriod, value); }
        }

        public bool CanUploadEvidence
        {
            get { return _canUploadEvidence; }
            set { SetProperty(ref _canUploadEvidence, value); }
        }

        #endregion

        #region Constructors

        public JobEffortOptionsVM()
        {
            // Designer previews get random flag values.
            if (DesignMode.IsDesignModeEnabled)
            {
                CanUploadEvidence = Utilities.RandomBool();
                IsCurrentApplicationPeriod = Utilities.RandomBool();
            }
        }
        #endregion

        #region Methods

        protected virtual void AddAManualJob()
        {
            MessagingCenter.Send("GenericStringSource", "JobSearchEffort.OpenExternalJobApplication");
        }

        protected virtual void UploadEvidence()
        {
            MessagingCenter.Send("GenericStringSource", "JobSearchEffort.OpenUploadEvidence");
        }

        #endregion
    }
}
