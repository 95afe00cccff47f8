/*
 * Answers whether the device is online or on a mobile network, and reconnects when Android reports
 * a connectivity change. Both properties read cached values from ConnectionState and query the
 * platform ConnectivityManager only when that cached entry has expired. The ConnectivityManager is
 * reached through the top-most view held by _topMostViewService.
 * SubscribeToPlatformReconnectionAction registers one broadcast receiver. On each connectivity
 * broadcast it resets the cache, re-reads IsDeviceOnline and, when online, runs Reconnect to
 * re-check back-end availability.
 */
using Android.App;
using Android.Content;
using Android.Net;
using System;
using System.Threading.Tasks;
using Employment.Mobile.Base.AndroidUI.Services;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.Models;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI
{
	public class ConnectivityService : GenericConnectivityService
	{
		public override bool IsDeviceOnline
		{
			get
			{
				// Only an expired entry triggers a platform query; otherwise the cached value is
				// returned unchanged.
				if (ConnectionState.IsExpired(ConnectionStateType.DeviceOnline))
				{
					// This is called with false before the platform query. If no activity or
					// ConnectivityManager is found, the property returns whatever this call left
					// in ConnectionState.
					ConnectionState.SuppressAndSetValue(ConnectionStateType.DeviceOnline, false);
					var activity = _topMostViewService?.view;
					if (activity != null)
					{
						if ((activity as Activity).GetSystemService(Context.ConnectivityService) is ConnectivityManager connectivityManager)
						{
							NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
							// Online means there is an active network and it reports itself as
							// connected.
							ConnectionState.IsDeviceOnline = networkInfo != null && networkInfo.IsConnected;
						}
					}
				}
				return ConnectionState.IsDeviceOnline;
			}
		}

		public override bool IsDeviceConnectedMobileNetwork
		{
			get
			{
				if (ConnectionState.IsExpired(ConnectionStateType.ConnectedMobileNetwork))
				{
					ConnectionState.SuppressAndSetValue(ConnectionStateType.ConnectedMobileNetwork, false);

					var activity = _topMostViewService?.view;
					if (activity != null)
					{
						if ((activity as Activity).GetSystemService(Context.ConnectivityService) is ConnectivityManager connectivityManager)
						{
							NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
							// Only the type of the active network is compared with Mobile; its
							// connected state is not read here.
							ConnectionState.IsDeviceConnectedMobileNetwork = (networkInfo != null && networkInfo.Type.Equals(ConnectivityType.Mobile));
						}
					}
				}
				return ConnectionState.IsDeviceConnectedMobileNetwork;
			}
		}

		private NetworkStatusBroadcastReceiver _broadcastReceiver;

		/// <summary>
		/// The receiver is created once, so repeated calls neither add a second handler nor
		/// register the receiver again.
		/// </summary>
		public override void SubscribeToPlatformReconnectionAction()
		{
			if (_broadcastReceiver == null)
			{
				_broadcastReceiver = new NetworkStatusBroadcastReceiver();

				// Attach the event handler first and then register the receiver
				_broadcastReceiver.ConnectionStatusChanged += async (object sender, EventArgs args) =>
				{
					Log.Verbose("ConnectivityService.SubscribeToPlatformReconnectionAction: Connectivity changed");
					// Clearing the cache makes the IsDeviceOnline read below query the platform
					// again instead of returning a stale value.
					ConnectionState.Reset();

					// don't show "server not found" errors when disconnected
					var hideError = HideErrorMsg;
					// The previous HideErrorMsg value is kept so it can be restored after the
					// reconnect attempt, whether or not one ran.
					HideErrorMsg = true; 

                    // Suppress any connection event during the below call, as it will fire an event that IsBackEndAvailable has changed
                    ConnectionState.SuppressEvents = true;

                    // When the device is offline, no reconnect is attempted.
                    if (IsDeviceOnline)
					{
						if (_topMostViewService?.view != null)
						{
                            // A visible view gets a "Connecting ..." progress dialog around
                            // Reconnect; with no view, Reconnect runs directly.
                            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Connecting ...", Reconnect);
						}
						else
						{
							await Reconnect();
						}
					}
                    // Restore the hide error state
					HideErrorMsg = hideError;
				};

				// Registers the receiver so that your service will listen for connectivity changes while running.
				Application.Context.RegisterReceiver(_broadcastReceiver, new IntentFilter(ConnectivityManager.ConnectivityAction));
			}
		}

		/// <summary>
		/// Switches event suppression back off before the back-end check, so that check runs with
		/// events enabled. It then logs the mobile-network state, which re-queries the platform if
		/// that cache entry has expired.
		/// </summary>
		private async Task Reconnect()
		{
            ConnectionState.SuppressEvents = false;
			await IsBackEndAvailable(false);

			Serilog.Log.Verbose(string.Format("ConnectivityService.Reconnect: IsDeviceConnectedMobileNetwork:{0}", IsDeviceConnectedMobileNetwork));
		}
	}
}
