/*
 * Binds the MIVELIA Android implementations of app start-up, screen navigation, barcode scanning
 * and image handling to their interfaces as singletons.
 */
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.AndroidUI.Services.Implementation;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.IoC;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class IOCManagerAndroid
    {
        public static void RegisterClasses()
        {
            IOCC.RegisterSingleton<IAppInitialiserHelper, AppInitialiserHelper>();
            IOCC.RegisterSingleton<INavigateToScreen, NavigateToScreen>();
            IOCC.RegisterSingleton<IBarcodeScanner, BarcodeScanner>();
            IOCC.RegisterSingleton<IImageHelper, ImageHelper>();
            // Local notifications use the implementation from the base Android layer, not one in
            // this project.
            IOCC.RegisterSingleton<ILocalNotifications, Base.AndroidUI.LocalNotificationsService>();
        }
    }
}
