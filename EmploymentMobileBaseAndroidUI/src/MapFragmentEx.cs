using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Services.Interface;
using System.Threading.Tasks;
using Xamarin.Essentials;

///Ref- https://www.javatpoint.com/android-google-map-example
// http://theoryapp.com/1813/xamarin-part-3-creating-android-maps-app-in-xamarin/

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Fragment that shows Location on a Google map with a marker and an optional Address title. A
    /// button sends the coordinates to a navigation app. Lifecycle calls are forwarded to the
    /// MapView. SetupMapIfNeeded runs from both OnMapReady and OnResume and does nothing until the
    /// map has arrived. Each run that gets past the check adds a marker and animates the camera.
    /// </summary>
    public class MapFragmentEx : BaseFragment, IOnMapReadyCallback
    {
        private GoogleMap _map;
        private MapView mapView;
        /// <summary>
        /// Static, so the inflated view is shared by every instance of this fragment.
        /// </summary>
        private static View view;
        private IPermissionsRequester _permissionsRequester => Portable.IoC.ServiceFactory.Resolve<IPermissionsRequester>();

        // Properties
        public LatLng Location { get; set; }

        public string Address { get; set; }

        // Events
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // inflate view
            try
            {
                view = inflater.Inflate(Resource.Layout.shared_map, container, false);
            } 
            catch(InflateException e)
            {
                // The exception is only logged. The lookups below then run on whatever view
                // already holds.
                Serilog.Log.Debug($"MapFragmentEx.OnCreateView: Exception thrown - {e.Message}");
            }

            var btnDirection = view.FindViewById<Button>(Resource.Id.btnGetDirections);
            btnDirection.Click += new System.EventHandler(btnDirection_Click);

            // get the map view
            this.mapView = view.FindViewById<MapView>(Resource.Id.mapview);
            // MapView needs OnCreate with the saved state before it is used. OnResume, OnPause,
            // OnDestroy and OnLowMemory forward to it for the same reason.
            this.mapView.OnCreate(savedInstanceState);

            // get the map
            mapView.GetMapAsync(this);

            return view;
        }

        // Fragment being loaded in or out
        public async override void OnResume()
        {
            base.OnResume();
            this.mapView.OnResume();

            await SetupMapIfNeeded();

            // Alert the user if the location is empty
            if (Location.Latitude.AlmostEquals(0, 1e-07) && Location.Longitude.AlmostEquals(0, 1e-07))
            {
                _messageService.DisplayAlertMessageDialog("", "Location data is not available", false);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            this.mapView.OnPause();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            mapView.OnDestroy();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            mapView.OnLowMemory();
        }

        private void btnDirection_Click(object sender, System.EventArgs e)
        {
            // Add Google Map to display direction if device has an map application
            if (Location != null && this.IsAdded)
            {
                // Invariant formatting keeps '.' as the decimal separator. For example, -33.86 and
                // 151.2 give "google.navigation:q=-33.86,151.2".
                var geoUri = Android.Net.Uri.Parse(System.FormattableString.Invariant($"google.navigation:q={Location.Latitude},{Location.Longitude}"));
                var mapIntent = new Intent(Intent.ActionView, geoUri);
                Context.StartActivityWithChooser(mapIntent, "Open map using");
            }
        }

        private async Task SetupMapIfNeeded()
        {
            if (this._map != null)
            {
                MapsInitializer.Initialize(this.Activity);
                // The permission request is awaited. Only a Granted result turns on the
                // my-location layer and button. The marker is added either way.
                if (await _permissionsRequester.CheckAndRequestPermission(_permissionsRequester.LocationPermission) == PermissionStatus.Granted)
                {
                    _map.MyLocationEnabled = true;
                    _map.UiSettings.MyLocationButtonEnabled = true;
                }

                MarkerOptions marker = new MarkerOptions();
                marker.SetPosition(this.Location);
                if (!string.IsNullOrEmpty(Address))
                {
                    marker.SetTitle(this.Address);
                }

				_map.AddMarker(marker).ShowInfoWindow();

				// Zoom level 15 centres the camera on the marker at street level.
				CameraUpdate cameraPosition = CameraUpdateFactory.NewLatLngZoom(this.Location, 15);
				_map.AnimateCamera(cameraPosition);
            }
        }

        // Google map ready to be used
        public async void OnMapReady(GoogleMap googleMap)
        {
            // The map is stored first so that SetupMapIfNeeded passes its null check.
            this._map = googleMap;
            await SetupMapIfNeeded();
        }
    }
}
