/*
 * Raises ConnectionStatusChanged for every broadcast it receives and ignores the intent's
 * contents, so subscribers must check connectivity themselves.
 */
using System;
using Android.Content;

namespace Employment.Mobile.Base.AndroidUI.Services
{
    [BroadcastReceiver]
    public class NetworkStatusBroadcastReceiver : BroadcastReceiver
    {
        public event EventHandler ConnectionStatusChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            ConnectionStatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
