using System;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Models.Forms;

namespace Employment.Mobile.Base.Portable.Services.Interface
{
    /// <summary>
    /// iOS and Android each have their own naming of services, a.k.a. "launchers", so 
    /// here we're describing in an abstract way the functions we want the specific platforms
    /// to provide us.
    /// </summary>
    public interface ILauncherService
    {
        /// <summary>
        /// This pops up a message that floats to the bottom of the phone screen for a few seconds that does 
        /// not require any user interaction.
        /// </summary>
        /// <param name="content">This is the message content being displayed to the user</param>
        void DisplayToast(string content);

        /// <summary>
        /// Uses the OS supplied "launcher" component, such as the IOS Uri functionality or 
        /// it's Android equivilent, to view the part of the URL that is provided.
        /// </summary>
        /// <param name="uri"></param>
        void LaunchExternal(Uri uri);

        /// <summary>
        /// Navigates to a new screen with the provided name and data. Doesn't check for existing screen, 
        /// so always opens a new screen. The provided title and data map directly to the af-title and 
        /// af-data tags respectively. 
        /// 
        /// Clear the navigation stack if that if reuseScreen flag is set to true, unless HomeLeft is 
        /// always open, then ignores the flag and clear the navigation.
        /// 
        /// </summary>
        /// <param name="title"></param>
        /// <param name="name"></param>
        /// <param name="data"></param>
        /// <param name="reuseScreen"></param>
        void LaunchScreen(string title, string name, Dictionary<string, string> data, bool reuseScreen = false);

        /// <summary>
        /// Navigates to the current screen or opens it in a WebView if a PDF, HTML or MEDIA.
        /// This looks for the named WebView component within the current screen. 
        /// If one is found the HTML content is loaded into it. 
        /// If a WebView doesn't exist the current screen is pushed to a new frame
        /// and a WebView with the name supplied is loaded into the frame overriding 
        /// the current screen.
        /// The provided title and data map directly to the af-title and af-data tags 
        /// respectively. 
        /// A full URI is passed to the WebView providing full path information.  
        /// </summary>
        /// <param name="title"></param>
        /// <param name="uri"></param>
        void LaunchWebView(string title, Uri uri);


        /// <summary>
        /// Navigates to the URI provided in a browser window style container. 
        /// Normal security restrictions apply you the URL provided.  The 
        /// browser component provides near complete support for full web site 
        /// controls.
        /// If this service is not available this method will default to opening
        /// thd device browser or file reader.
        /// </summary>
        /// <param name="uri"></param>
        void LaunchInAppBrowser(Uri uri);

        /// <summary>
        /// Navigates to the URI provided by starting up the app stored on the device  
        /// that has registered itself with the device specifically for handling 
        /// the protocol in the URI.
        /// </summary>
        /// <param name="uri"></param>
        void LaunchAnotherApp(Uri uri);

        /// <summary>
        /// Allows the user to go back to the previous screen.
        /// </summary>
        void GoBack();
    }
}
