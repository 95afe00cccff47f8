// Stands in for Rg.Plugins.Popup's Popup class that the Android activities call.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// The activities call this on start. Popups here live in PopupNavigation's stack and are
        /// drawn by the host, so there is no native layer to register.
        /// </summary>
        public static void Init(object context)
        {
        }

        /// <summary>
        /// Back goes to the top popup first: unless the page handles it itself, the popup closes.
        /// With no popup open, backPressedHandler (the activity's own Back) runs. Returns false
        /// only when nothing dealt with the press.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top != null)
            {
                if (!top.SendBackButtonPressed())
                    _ = PopupNavigation.Instance.RemovePageAsync(top);
                return true;
            }
            if (backPressedHandler == null)
                return false;
            backPressedHandler();
            return true;
        }
    }
}
