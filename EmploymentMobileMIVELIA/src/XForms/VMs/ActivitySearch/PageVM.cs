/*
 * Backs the activity search form. Init fills the radius picker from the "PDK" code table. When the
 * job seeker's registration has a residential postcode, Init also prefills it and switches to
 * postcode mode. The user can toggle between postcode and current-location search, and
 * SearchCommand runs Search. Search checks the chosen mode, builds an ActivitySearchCriteria
 * sorted by distance and hands it to the navigation helper to open the results screen. Search
 * relies on Init having run first, since the radius selection comes from it.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Activity;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ActivitySearch
{
    public class PageVM : BaseViewModel
    {
        /// <summary>
        /// Expression-bodied, so the service is resolved from ServiceFactory on every access rather
        /// than kept in the instance.
        /// </summary>
        private ILocationService _locationService => ServiceFactory.Resolve<ILocationService>();
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();

        #region Properties
        /// <summary>
        /// Each read of this property builds a new Command; flipping UsePostcodeMethod also
        /// refreshes SearchMethodText through its setter.
        /// </summary>
        public ICommand ToggleSearchMethodCommand
        {
            get { return new Command(() => { UsePostcodeMethod = !UsePostcodeMethod; }); }
        }

        public ICommand SearchCommand
        {
            get
            {
                return new Command(async () => await Search());
            }
        }

        /// <summary>
        /// Names the method the toggle would switch to, not the one in use: with postcode mode on,
        /// it offers the current location.
        /// </summary>
        public string SearchMethodText
        {
            get { return UsePostcodeMethod ? "Use current location" : "Enter postcode";  }
        }

        /// <summary>
        /// A fresh one-item list on every read; Init takes its entry at index 0, so the list must
        /// never be empty.
        /// </summary>
        public List<string> ActivityTypes
        {
            get
            {
                return new List<string> {"Work for the Dole"};
            }
        }

        string _selectedActivityType;
        public string SelectedActivityType
        {
            get { return _selectedActivityType;}
            set { SetProperty(ref _selectedActivityType, value); }
        }

        bool _usePostcodeMethod;
        public bool UsePostcodeMethod
        {
            get { return _usePostcodeMethod;}
            set
            {
                // SetProperty returns true only when the value really changed, so the dependent
                // label is re-announced only then.
                if (SetProperty(ref _usePostcodeMethod, value))
                    OnPropertyChanged(nameof(SearchMethodText));
            }
        }

        string _postcode;
        public string Postcode
        {
            get { return _postcode;}
            set { SetProperty(ref _postcode, value); }
        }

        ObservableCollection<AdwCode> _radii;
        public ObservableCollection<AdwCode> Radii
        {
            get { return _radii;}
            set { SetProperty(ref _radii, value); }
        }

        AdwCode _selectedRadius;
        public AdwCode SelectedRadius
        {
            get { return _selectedRadius;}
            set { SetProperty(ref _selectedRadius, value); }
        }

        #endregion
        public override async Task Init()
        {
            SelectedActivityType = ActivityTypes[0];
            var codes = await _adwService.GetAdwCodes("PDK");
            // Codes are strings, so they are sorted by their numeric value: "5", "25", "10" become
            // 5, 10, 25 rather than the text order 10, 25, 5. A null result gives an empty list,
            // and Convert.ToInt32 throws FormatException for a code that is not an integer.
            var myCodes = codes?.OrderBy(r => Convert.ToInt32(r.Code)).ToList() ?? new List<AdwCode>();
            Radii = new ObservableCollection<AdwCode>(myCodes);
            // Picks the smallest radius, or null when no codes came back, which Search later
            // rejects.
            SelectedRadius = Radii.FirstOrDefault();

            var jobSeeker = await _jobSeekerService.GetJobSeekerRegistrationDetails();
            // Null-conditional, so a missing registration record leaves the user in
            // current-location mode with no postcode.
            if (jobSeeker?.ResidentialAddressPostCode != null)
            {
                Postcode = jobSeeker.ResidentialAddressPostCode;
                UsePostcodeMethod = true;
            }
        }

        async Task Search()
        {
            // Search needs Init to have loaded at least one radius code; without one it shows an
            // error and stops.
            if (SelectedRadius == null)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please select a search radius");
                return;
            }
            // The radius code string is converted to an int here, and results are always ordered
            // by distance.
            var criteria = new ActivitySearchCriteria { Radius = Convert.ToInt32(SelectedRadius.Code), SortBy = ActivitySearchOrder.Distance };
            if (UsePostcodeMethod)
            {
                //From Postcode
                if (string.IsNullOrEmpty(Postcode))
                {
                    _messageService.DisplayAlertMessageDialog("Error", "Please enter a postcode");
                    return;
                }

                criteria.Postcode = Postcode;
                // Coordinates are zeroed so the criteria carry only the postcode as the search
                // origin.
                criteria.Latitude = 0f;
                criteria.Longitude = 0f;
            }
            else
            {
                var geoPosition = await _locationService.GetCurrentLocation();
                if (geoPosition == null)
                {
                    _messageService.DisplayAlertMessageDialog("Error", "We were unable to get your location. Please try again, or search by postcode instead");
                    return;
                }

                // A non-null position can still carry an ErrorMessage; that text is shown as is
                // and the search stops.
                if (!string.IsNullOrEmpty(geoPosition.ErrorMessage))
                {
                    _messageService.DisplayAlertMessageDialog("Error", geoPosition.ErrorMessage);
                    return;
                }

                // Postcode is blanked so only the coordinates locate the search; they are cast to
                // float to fit the criteria.
                criteria.Postcode = string.Empty;
                criteria.Latitude = (float)geoPosition.Latitude;
                criteria.Longitude = (float)geoPosition.Longitude;
            }

            // Reached only when every check above passed; the finished criteria object is passed
            // to OpenScreen.
            _navigateToScreen.OpenScreen(criteria);
        }
    }
}
