/*
 * Backs the provider search form. Init loads provider types from the "SFC" table, adding a leading
 * "All provider types" entry with an empty code. It also loads radius codes from "PDK" sorted
 * numerically, and starts in postcode mode with the first result count. Picking the type whose
 * code is AdwCodeValue.HarvestLabourServices sets HarvestProviderSelected, which makes Search skip
 * the location step. Search fills a ProviderSearchCriteria and records any check failures in a
 * flag rather than returning early. It navigates to results only when no check failed.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Provider;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ProviderSearch
{
    public class PageVM : BaseViewModel
    {
        /// <summary>
        /// Resolved from ServiceFactory on each access rather than kept in the instance.
        /// </summary>
        private ILocationService _locationService => ServiceFactory.Resolve<ILocationService>();

        #region Properties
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

        public string SearchMethodText
        {
            // Label for the toggle, naming the mode it would switch to rather than the one in use.
            get { return UsePostcodeMethod ? "Use current location" : "Enter postcode";  }
        }

        string _postcode;
        public string Postcode
        {
            get { return _postcode;}
            set { SetProperty(ref _postcode, value); }
        }

        bool _usePostcodeMethod;
        public bool UsePostcodeMethod
        {
            get { return _usePostcodeMethod;}
            set
            {
                // SetProperty returns true only on a real change, so SearchMethodText is
                // re-announced only then.
                if (SetProperty(ref _usePostcodeMethod, value))
                    OnPropertyChanged(nameof(SearchMethodText));
            }
        }

        bool _harvestProviderSelected;
        public bool HarvestProviderSelected
        {
            get { return _harvestProviderSelected;}
            set { SetProperty(ref _harvestProviderSelected, value); }
        }

        ObservableCollection<AdwCode> _providerTypes;
        public ObservableCollection<AdwCode> ProviderTypes
        {
            get { return _providerTypes;}
            set { SetProperty(ref _providerTypes, value); }
        }

        AdwCode _selectedProviderType;
        public AdwCode SelectedProviderType
        {
            get { return _selectedProviderType;}
            set 
            {
                // Kept in step with the selection: the flag is recomputed on each change and is
                // false for null or any other code, including the empty "all types" entry.
                if (SetProperty(ref _selectedProviderType, value))
                    HarvestProviderSelected = SelectedProviderType?.Code == AdwCodeValue.HarvestLabourServices;
            }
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
        
        ObservableCollection<int> _resultCounts;
        public ObservableCollection<int> ResultCounts
        {
            get { return _resultCounts;}
            set { SetProperty(ref _resultCounts, value); }
        }

        int? _selectedResultCount;
        public int? SelectedResultCount
        {
            get { return _selectedResultCount;}
            set { SetProperty(ref _selectedResultCount, value); }
        }
        #endregion

        public PageVM()
        {
            // Written to the field directly, so no change notification fires during construction;
            // Init later selects the first count, 25.
            _resultCounts = new ObservableCollection<int> { 25, 50, 100, 250 };

            //For some reason binding doesn't trigger the bind magic when using the Xamarin viewer, so we use this hack now
            if (!DesignMode.IsDesignModeEnabled)
                return;

            // Random sample values for the designer previewer only; at runtime the constructor has
            // already returned above.
            SelectedRadius = new AdwCode { Description = $"{Constants.Random.Next(10, 50)} km" };
            SelectedProviderType = new AdwCode { Description = Utilities.GenerateWords() };

            Postcode = Utilities.GenerateNumbers(4);
            UsePostcodeMethod = Utilities.RandomBool();
            HarvestProviderSelected = Utilities.RandomBool();
            SelectedResultCount = Utilities.RandomBool() ? (int?)Utilities.RandomEntryFromList(ResultCounts) : null;
        }

        public override async Task Init()
        {
            // The progress indicator wraps both lookups; HideProgress is reached only if neither
            // awaited call throws.
            _messageService.ShowProgress("Loading display");

            var codes = await _adwService.GetAdwCodes("SFC");
            ProviderTypes = new ObservableCollection<AdwCode>(codes ?? new List<AdwCode>());
            // The "All provider types" entry is added only when the table returned codes. An empty
            // result leaves the picker empty and SelectedProviderType null, which Search turns
            // into an empty type code.
            if (ProviderTypes.Any())
                ProviderTypes.Insert(0, new AdwCode { Code = string.Empty, Description = "All provider types" } );

            SelectedProviderType = ProviderTypes.FirstOrDefault();
            
            var radiusCodes = await _adwService.GetAdwCodes("PDK");
            // Sorted by the numeric value of the code strings, so "5", "25", "10" become 5, 10,
            // 25; a null result gives an empty list.
            var myCodes = radiusCodes?.OrderBy(r => Convert.ToInt32(r.Code)).ToList() ?? new System.Collections.Generic.List<AdwCode>();
            Radii = new ObservableCollection<AdwCode>(myCodes);
            SelectedRadius = Radii.FirstOrDefault();

            // Postcode mode is always the starting mode here, whether or not a postcode has been
            // entered.
            UsePostcodeMethod = true;
            SelectedResultCount = ResultCounts.FirstOrDefault();

            _messageService.HideProgress();
        }

        async Task Search()
        {
            var hasError = false;
            // With no selected type the type code falls back to empty, the same code as the "all
            // types" entry. With no chosen count the page size falls back to 25. The radius code
            // is converted with Convert.ToSingle.
            var criteria = new ProviderSearchCriteria { ProviderType = SelectedProviderType?.Code ?? string.Empty, Radius = Convert.ToSingle(SelectedRadius.Code), SortBy = ProviderSearchOrder.DistanceAscending, PageSize = SelectedResultCount ?? 25 };
            
            //If harvest labour provider, no location required - we are just going back to the defaults
            if (!HarvestProviderSelected)
            {
                // Postcode mode zeroes the coordinates; location mode sets only the coordinates
                // and leaves Postcode at its default.
                if (UsePostcodeMethod)
                {
                    //From Postcode
                    if (string.IsNullOrEmpty(Postcode))
                    {
                        _messageService.DisplayAlertMessageDialog("Error", "Please enter a postcode");

                        hasError = true;
                    }
                    else
                    {
                        criteria.Postcode = Postcode;
                        criteria.Latitude = 0d;
                        criteria.Longitude = 0d;
                    }
                }
                else
                {
                    var geoPosition = await _locationService.GetCurrentLocation();
                    if (geoPosition == null)
                    {
                        _messageService.DisplayAlertMessageDialog("Error", "We were unable to get your location. Please try again, or search by postcode instead");

                        hasError = true;
                    }
                    else if (!string.IsNullOrEmpty(geoPosition.ErrorMessage))
                    {
                        // A position can come back with an ErrorMessage instead of usable
                        // coordinates; that message is shown as is.
                        _messageService.DisplayAlertMessageDialog("Error", geoPosition.ErrorMessage);

                        hasError = true;
                    }
                    else
                    {
                        criteria.Latitude = geoPosition.Latitude;
                        criteria.Longitude = geoPosition.Longitude;
                    }
                }
            }

            // Each failed check has already shown its own alert, so the flag only decides whether
            // to navigate. A harvest labour search reaches this point with no location set.
            if (!hasError)
            {
                _messageService.ShowProgress("Loading display");
                _navigateToScreen.OpenScreen(criteria);
                _messageService.HideProgress();
            }
        }
    }
}
