/*
 * Scans one QR code with the device camera and returns its text. Camera permission is checked and
 * requested first. Only when permission is granted is the ZXing scanner initialised with the
 * current activity's application and shown. Denied permission, a null scan result or empty text
 * all return null.
 */
using Android.App;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using ZXing;

namespace Employment.Mobile.MIVELIA.AndroidUI.Services.Implementation
{
    public class BarcodeScanner : IBarcodeScanner
    {
        private IPermissionsRequester _permissionsRequester { get { return ServiceFactory.Resolve<IPermissionsRequester>(); } }

        public async Task<string> ScanBarcode()
        {
            if (await _permissionsRequester.CheckAndRequestPermission<Permissions.BasePermission>(_permissionsRequester.CameraPermission) == PermissionStatus.Granted)
            {
                // Initialize runs before the scanner is constructed, and it is repeated on every
                // call.
                ZXing.Mobile.MobileBarcodeScanner.Initialize(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Application);

                var scanner = new ZXing.Mobile.MobileBarcodeScanner();

                // Limiting the formats to QR_CODE means that other barcode types are not
                // recognised.
                var options = new ZXing.Mobile.MobileBarcodeScanningOptions
                {
                    PossibleFormats = new List<ZXing.BarcodeFormat>()
                    {
                        ZXing.BarcodeFormat.QR_CODE // Scans QR codes only
                    }
                };

                var scanResult = await scanner.Scan(options);
                // Empty text is treated the same as no result.
                if (scanResult != null && !string.IsNullOrEmpty(scanResult.Text))
                {
                    return scanResult.Text;
                }
            }

            return null;
        }
    }
}
