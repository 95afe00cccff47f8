using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Services;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker.Inbox;
using Employment.Mobile.MIVELIA.Portable.Models.Occupations;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
    /// <summary>
    /// Base view model for one career profile item; it holds the add/edit state and the Save/Edit
    /// toggle, and subclasses override the load, compare, save and delete steps.
    /// </summary>
    public class CareerProfileItemVM : BaseViewModel
    {
        /// <summary>
        /// If we are adding rather than editing
        /// </summary>
        protected bool _isAdding = false;

        /// <summary>
        /// If we can edit the data
        /// </summary>
        protected bool _canEdit = false;

        /// <summary>
        /// Action command (Either save or edit)
        /// </summary>
        public ICommand ActionCommand => new Command(async () => await PerformAction());

        /// <summary>
        /// The icon to show depending on if in edit mode
        /// </summary>
        public virtual string ActionIcon => IsEditing ? "\uF00C" : "\uF040";

        /// <summary>
        /// Career profile controller
        /// </summary>
        protected CareerProfileController _careerProfileController = new CareerProfileController();

        /// <summary>
        /// Constructor
        /// </summary>
        public CareerProfileItemVM()
        {
            // Items can be edited by default; subclasses that open only when adding set this back
            // to false.
            _canEdit = true;
        }

        /// <summary>
        /// Check to see if any fields have changed
        /// </summary>
        /// <returns>If something has changed</returns>
        protected virtual bool IsChanged()
        {
            // By default nothing counts as changed.
            return false;
        }

        /// <summary>
        /// Save any new changes
        /// </summary>
        /// <returns></returns>
        protected virtual async Task<bool> SaveChanges()
        {
            // After a successful add, the screen closes and the item is treated as existing from
            // then on.
            if (_isAdding)
            {
                _navigateToScreen.GoBack();
                _isAdding = false;
            }

            return await Task.FromResult(true);
        }

        /// <summary>
        /// Cancel all changes since the last LoadChanges() call
        /// </summary>
        protected virtual async Task CancelChanges()
        {
            // Leaving edit mode discards unsaved edits by reloading the last loaded values.
            if (IsEditing)
            {
                await LoadChanges();
                IsEditing = false;
            }
        }

        /// <summary>
        /// Load the current values into the view model
        /// </summary>
        protected virtual async Task LoadChanges()
        {
            await Task.FromResult(0);
        }

        /// <summary>
        /// Delete this career profile item
        /// </summary>
        /// <returns>True if deleted</returns>
        internal virtual async Task<bool> Delete()
        {
            return await Task.FromResult(false);
        }

        /// <summary>
        /// Open this item's screen
        /// </summary>
        internal virtual void View()
        {
            Log.Verbose("CareerProfileItemVM.View");

            IsEditing = false;
            // Opens the item's screen only when adding or when the item can be edited.
            if (_isAdding || _canEdit)
                _navigateToScreen.OpenScreen(this);
        }

        private bool _isEditing;
        /// <summary>
        /// If we are in edit mode
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                if (SetProperty(ref _isEditing, value))
                {
                    OnPropertyChanged(nameof(ActionIcon));
                }
            }
        }

        /// <summary>
        /// Attempt to upload changes, and if successful turn off IsEditing
        /// </summary>
        /// <returns>Nothing</returns>
        protected virtual async Task PerformAction()
        {
            if (IsEditing)
            {
                // Edit mode stays on when the save fails, so the user can correct the input.
                if (await SaveChanges())
                    IsEditing = false;
            }
            else
                IsEditing = true;
        }

        public override async Task OnDisappearing()
        {
            // Leaving the screen cancels any unsaved edits.
            await CancelChanges();
        }
    }
}
