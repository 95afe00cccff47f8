/*
 * Carries a drawer view, its slide offset and a new state value as event data for drawer events.
 */
using System;
using Android.Views;

namespace Employment.Mobile.Base.AndroidUI
{
    public class ActionBarDrawerEventArgs : EventArgs
    {
        public View DrawerView { get; set; }
        public float SlideOffset { get; set; }
        public int NewState { get; set; }
    }
}
