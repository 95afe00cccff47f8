/*
 * Drives a map screen: it shows a pin for each location of the model, tracks which location is
 * selected and opens the platform maps app with directions to it. Init asks for location
 * permission and stores the result in LocationAccessGranted. Replacing Locations rebuilds the pins
 * on Map, so Map must be assigned before a collection is set. ModelUpdated sets SelectedLocation
 * before Locations so pin loading can centre on the selected place. Clicking a pin makes its
 * location the selected one.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Services.Interface;
using Serilog;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Employment.Mobile.Base.Portable.IoC;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Map = Xamarin.Forms.Maps.Map;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
	public class MapPageVM : BaseViewModel<Employment.Mobile.MIVELIA.Portable.Models.Forms.MapPage>
    {
        #region Properties

        /// <summary>
        /// Resolved from the service factory on every access rather than stored.
        /// </summary>
        private IPermissionsRequester _permissionsRequester => ServiceFactory.Resolve<IPermissionsRequester>();
        private bool _locationAccessGranted;

        private ObservableCollection<Portable.Models.Forms.Location> _locations;
        private Portable.Models.Forms.Location _selectedLocation;

        public ICommand GetDirectionsCommand => new Command(OnGetDirections);
        /// <summary>
        /// True when a location is selected or exactly one location exists; a null collection gives
        /// false unless something is selected.
        /// </summary>
        public bool DirectionButtonEnabled => SelectedLocation != null || Locations?.Count() == 1;

        public Map Map { get; set; }

        public bool LocationAccessGranted
        {
            get => _locationAccessGranted;
            set => SetProperty(ref _locationAccessGranted, value);
        }

        public ObservableCollection<Portable.Models.Forms.Location> Locations
        {
            get => _locations;
            set
            {
                if (SetProperty(ref _locations, value))
                {
                    LoadPins();
                    OnPropertyChanged(nameof(DirectionButtonEnabled));
                }
            }
        }

        public Portable.Models.Forms.Location SelectedLocation
        {
            get => _selectedLocation;
            set
            {
                if (SetProperty(ref _selectedLocation, value))
                    OnPropertyChanged(nameof(DirectionButtonEnabled));
            }
        }

        #endregion

        public override async Task Init() => await RequestLocationPermission();

        protected override async Task ModelUpdated()
        {
            // Locations are loaded only when the model names a selected location; otherwise an
            // empty collection is set, which clears all pins.
            if (Model?.SelectedLocation != null)
            {
                SelectedLocation = Model.SelectedLocation;
                Locations = new ObservableCollection<Portable.Models.Forms.Location>(Model.Locations);
            }
            else
            {
                SelectedLocation = null;
                Locations = new ObservableCollection<Portable.Models.Forms.Location>();
            }
        }

        private async Task RequestLocationPermission() => 
            LocationAccessGranted = await _permissionsRequester.CheckAndRequestPermission(_permissionsRequester.LocationPermission) == PermissionStatus.Granted;

        void OnGetDirections()
        {
            // A point where both coordinates are almost zero is taken as unset, so no directions
            // are opened for it.
            if (SelectedLocation != null && 
                (!SelectedLocation.Latitude.AlmostEquals(0.0) || !SelectedLocation.Longitude.AlmostEquals(0.0)))
            {
                // Android gets a google.navigation: URI, other platforms an Apple Maps URL.
                // Invariant formatting keeps a decimal point in any culture, so 52.37, 4.89 gives
                // q=52.37,4.89. The launch is not awaited.
                _ = Launcher.TryOpenAsync(new Uri(FormattableString.Invariant($"{(Device.RuntimePlatform == Device.Android ? "google.navigation:" : "http://maps.apple.com/?")}q={SelectedLocation.Latitude},{SelectedLocation.Longitude}")));
            }
        }

        private void LoadPins()
        {
            Log.Verbose($"MapPageVM.LoadPins: Loading {Locations?.Count ?? 0} pins.");

            // Removes the pins from the front one at a time until none are left.
            while (Map.Pins?.Any() == true)
                Map.Pins.RemoveAt(0);

            if (Locations?.Any() == true)
            {
                // Whether a new pin counts as the selected one depends on Pin's == operator
                // between the two GetPin results.
                var selectedPin = SelectedLocation?.GetPin();
                var isFirst     = true;

                foreach (var location in Locations)
                {
                    var pin = location.GetPin();

                    // Each handler captures its own location, so clicking a pin selects the
                    // location it was built from.
                    pin.MarkerClicked += (s, args) =>
                    {
                        SelectedLocation = location;
                    };

                    Log.Verbose($"MapPageVM.LoadPins: Position event {pin}.");

                    Map.Pins.Add(pin);

                    // Centres on the selected pin with a 1 km radius, or on the first pin when
                    // nothing is selected; if a selection matches no pin the map is not moved.
                    if ((selectedPin == null && isFirst) || (selectedPin != null && selectedPin == pin))
                        Map.MoveToRegion(MapSpan.FromCenterAndRadius(pin.Position, Distance.FromKilometers(1)));

                    isFirst = false;
                }                
            }
        }
    }
}
