/*
 * Exposes PIN token operations to web page JavaScript. Each exported method creates a new
 * Tokenator and returns its result, so no state is kept between calls. The web views in this code
 * register the bridge under the name "Tokenator".
 */
namespace Employment.Mobile.Base.AndroidUI
{
    using Android.Content;
    using Android.Webkit;
    using Employment.Mobile.Base.Portable;
    using Java.Interop;

    public class TokenatorJSBridge : Java.Lang.Object
    {
        Context context;

        public TokenatorJSBridge(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Both attributes are needed for page script to be able to call the method.
        /// </summary>
        [Export]
        [JavascriptInterface]
        public string RegisterPinToken(string pin)
        {
            var tokenator = new Tokenator();
            // Returns the JSON string produced by Tokenator for the given PIN unchanged.
            var registerjson = tokenator.RegisterPin(pin);

            return registerjson;
        }

        [Export]
        [JavascriptInterface]
        public string CreatePinToken(string pin)
        {
            var tokenator = new Tokenator();
            var registerjson = tokenator.CreatePinToken(pin);

            return registerjson;
        }

        [Export]
        [JavascriptInterface]
        public bool IsPinnable()
        {
            // Always reports that PIN sign-in is available.
            return true;
        }

        [Export]
        [JavascriptInterface]
        public bool BypassUsernamePassword()
        {
            var tokenator = new Tokenator();
            // Passes through Tokenator's answer on whether a PIN already exists.
            return tokenator.AlreadyHasPin();
        }

        [Export]
        [JavascriptInterface]
        public bool RemovePin()
        {
            var tokenator = new Tokenator();
            return tokenator.RemovePin();
        }
    }
}
