/*
 * Shows and edits one preferred location, identified only by its code. Init loads the region list
 * and groups it by the first word of each description for the picker. It turns on edit mode when
 * no code was given, and LoadChanges then finds the matching region. Saving validates
 * SelectedLocation and sends it through the controller. View opens only new locations, and
 * deletion is refused while just one location remains.
 */
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.Base.Portable;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
    public class LocationVM : CareerProfileItemVM
    {
        /// <summary>
        /// Locations available
        /// </summary>
        private List<AdwCode> _locations;

        /// <summary>
        /// LocationCode selected
        /// </summary>
        private string _locationCode;

        /// <summary>
        /// Grouped form of _locations for the picker, with one group per leading word of the
        /// description.
        /// </summary>
        private List<GroupedAdwCode> _groupedLocations;
        public List<GroupedAdwCode> Locations
        {
            get => _groupedLocations;
            set => SetProperty(ref _groupedLocations, value);
        }

        /// <summary>
        /// New selected location
        /// </summary>
        public AdwCode SelectedLocation { get; set; }

        /// <summary>
        /// The title of the SelectedLocation for display. Returns blank if not set.
        /// </summary>
        public string Title => SelectedLocation?.Description ?? string.Empty;

        public LocationVM()
        {
            // The parameterless constructor is the add case. In design mode it fills sample
            // regions so the picker has content.
            _canEdit = false;

            if (DesignMode.IsDesignModeEnabled)
            {
                _locations = new List<AdwCode>()
                {
                    new AdwCode("1"     , "ACT (ALL)"                                 ),
                    new AdwCode("19AACQ", "ACT - Canberra & Queanbeyan"               ),
                    new AdwCode("2"     , "NSW (ALL)"                                 ),
                    new AdwCode("21"    , "NSW - Sydney (ALL)"                        ),
                    new AdwCode("21CIWS", "NSW - Sydney - City & Inner West"          ),
                    new AdwCode("21EASY", "NSW - Sydney - Eastern Sydney"             ),
                    new AdwCode("21NSCC", "NSW - Sydney - Northern Sydney & Central Coast"),
                    new AdwCode("21SGSS", "NSW - Sydney - St George & Sutherland Shire"),
                    new AdwCode("21WSNE", "NSW - Sydney - Western Sydney & Nepean"     ),
                    new AdwCode("25"    , "NSW - Remote (ALL)"                        ),
                    new AdwCode("25FRWR", "NSW - Remote - Far West Region NSW"        ),

                };

                Locations = GetGroupLocations(_locations);
            }
        }

        public LocationVM(string code)
        {
            _locationCode = code;
        }

        public override async Task Init()
        {
            // Loading is skipped when the list is already set, as it is by the design-mode sample
            // data.
            if (_groupedLocations == null)
                Locations = await GetLocations();

            // No code means a new location, which opens in edit mode.
            IsEditing = _isAdding = string.IsNullOrEmpty(_locationCode);

            await LoadChanges();
        }

        /// <summary>
        /// Get the list of regions/locations
        /// </summary>
        /// <returns></returns>
        private async Task<List<GroupedAdwCode>> GetLocations()
        {
            // Kept flat in _locations so GetLocationByCode can search it.
            _locations = await LocationHelper.GetRegionsList();

            return new List<GroupedAdwCode>(GetGroupLocations(_locations));
        }

        /// <summary>
        /// Group locations by state
        /// </summary>
        /// <returns></returns>
        private List<GroupedAdwCode> GetGroupLocations(List<AdwCode> locations)
        {
            List<GroupedAdwCode> groupedAdwCodes = new List<GroupedAdwCode>();
            foreach (AdwCode location in locations)
            {
                // The text before the first space is the group key: "NSW - Sydney (ALL)" gives
                // "NSW". A null location or description gives a null key, and all such entries
                // share one group with a null name.
                string state = location?.Description?.Split(" ")?[0];
                // Groups are created in first-seen order, so the picker follows the order of the
                // source list.
                if (!groupedAdwCodes.Exists(e => e.ShortName == state))
                {
                    groupedAdwCodes.Add(new GroupedAdwCode()
                    {
                        ShortName = state,
                        LongName = state
                    });
                }
                GroupedAdwCode groupedLocation = groupedAdwCodes.FirstOrDefault(e => e.ShortName == state);
                groupedLocation?.Add(location);
            }
            return groupedAdwCodes;
        }

        /// <summary>
        /// Get the location 
        /// </summary>
        /// <returns></returns>
        private AdwCode GetLocationByCode()
        {
            if (string.IsNullOrEmpty(_locationCode))
                return null;

            // Case-insensitive match against the flat list. Returns null when the list is not
            // loaded or no code matches.
            return _locations?
                .Where(i => i.Code.Equals(_locationCode, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();
        }

        protected override async Task LoadChanges()
        {
            // When adding there is no stored code, so SelectedLocation keeps whatever the picker
            // set.
            if (string.IsNullOrEmpty(_locationCode))
                return;

            await base.LoadChanges();

            SelectedLocation = GetLocationByCode();
        }

        protected override bool IsChanged()
        {
            // Changes are detected by code only; no selection against a stored code counts as
            // changed.
            return (SelectedLocation?.Code != _locationCode);
        }

        protected override async Task<bool> SaveChanges()
        {
            // An unchanged existing location saves trivially and ends edit mode without calling
            // the controller.
            if (!IsChanged() && !_isAdding)
                return true;

            if (await _careerProfileController.ValidateLocation(SelectedLocation))
            {
                await _careerProfileController.UpdateLocation(SelectedLocation);

                // Sent before base.SaveChanges clears _isAdding.
                if (_isAdding)
                    MessagingCenter.Send(this, "CareerProfile.OnAdd." + nameof(LocationVM));

                return await base.SaveChanges();
            }

            return false;
        }

        internal override async Task<bool> Delete()
        {
            // Deletion is refused when the controller reports exactly one location. A null list
            // falls through to the confirmation.
            if ((await _careerProfileController.GetLocations())?.Count == 1)
            {
                _messageService.DisplayAlertMessageDialog("Error", "You are required to have at least one location", false);
                return false;
            }

            if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to delete this location record?", "Yes", "No", false))
            {
                // Deletes by the code given at construction.
                await _careerProfileController.DeleteLocation(_locationCode);
                MessagingCenter.Send(this, "CareerProfile.OnDelete." + nameof(LocationVM));
                return true;
            }
            return false;
        }

        internal override void View()
        {
            Log.Verbose("LocationVM.View");

            // The base also opens editable items, but here only a new location opens its screen.
            if (_isAdding)
                _navigateToScreen.OpenScreen(this);
        }
    }
}
