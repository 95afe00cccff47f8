/*
 * Tracks three connection flags (device online, mobile network and back end), each stored in its
 * own ConnectionStateModel keyed by type. Setting a flag updates its model, which records the
 * value, stamps the next update time and reports whether the value differs from the one before.
 * Only a real change raises ConnectionStateChange, and only while SuppressEvents is false.
 * SuppressAndSetValue and Reset change values without telling listeners, and IsExpired lets
 * callers see when a flag has gone unrefreshed past its expiry window.
 */
using System;
using System.Collections.Generic;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;

namespace Employment.Mobile.Base.Portable.Models
{
    public class ConnectionState
    {
        public delegate void ConnectionStateDelegate(object connectionState);
        public event ConnectionStateDelegate ConnectionStateChange;

        public bool SuppressEvents { get; set; }
        public bool IsDeviceOnline
        {
            get => ConnectionStates[ConnectionStateType.DeviceOnline].ConnectionState;
            set => ProcessEvent(ConnectionStateType.DeviceOnline, value);
        }
        public bool IsDeviceConnectedMobileNetwork
        {
            get => ConnectionStates[ConnectionStateType.ConnectedMobileNetwork].ConnectionState;
            set => ProcessEvent(ConnectionStateType.ConnectedMobileNetwork, value);
        }
        public bool IsBackEndAvailable
        {
            get => ConnectionStates[ConnectionStateType.BackEnd].ConnectionState;
            set => ProcessEvent(ConnectionStateType.BackEnd, value);
        }

        /// <summary>
        /// All three entries are added in the constructor. The property getters and IsExpired index
        /// this dictionary directly, so a type that was not added there throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ConnectionStateType, ConnectionStateModel> ConnectionStates = new Dictionary<ConnectionStateType, ConnectionStateModel>();
        private double ExpiryDurationSeconds = 300; //5 minutes

        public ConnectionState()
        {
            // NextUpdateAt starts at the construction time, so each flag reads as expired as soon
            // as the clock moves on, until it is first set.
            ConnectionStates.Add(ConnectionStateType.DeviceOnline, new ConnectionStateModel() { ConnectionStateType = ConnectionStateType.DeviceOnline, NextUpdateAt = DateTimeHelper.CurrentDateTime });
            ConnectionStates.Add(ConnectionStateType.ConnectedMobileNetwork, new ConnectionStateModel() { ConnectionStateType = ConnectionStateType.ConnectedMobileNetwork, NextUpdateAt = DateTimeHelper.CurrentDateTime });
            ConnectionStates.Add(ConnectionStateType.BackEnd, new ConnectionStateModel() { ConnectionStateType = ConnectionStateType.BackEnd, NextUpdateAt = DateTimeHelper.CurrentDateTime });
        }

        /// <summary>
        /// Events go out only on a change: with the flag false, setting it true raises the event,
        /// and setting it true again does not.
        /// </summary>
        private void ProcessEvent(ConnectionStateType connectionStateType, bool value)
        {
            if (ConnectionStates[connectionStateType].Update(value, ExpiryDurationSeconds))
            {
                // Events processed with this call to ensure that when the specifc connection state is set its value is processed in isolation.
                if (!SuppressEvents)
                {
                    Log.Verbose($"ConnectionState.ProcessEvent: Connection State Changed, informing listeners {this}");
                    ConnectionStateChange?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Updates the model directly instead of going through ProcessEvent, so no listener is
        /// told. The change is still recorded, so setting the same value afterwards raises nothing
        /// either. The caller's SuppressEvents setting is restored at the end.
        /// </summary>
        public void SuppressAndSetValue(ConnectionStateType connectionStateType, bool value)
        {
            var eventsSuppressed = SuppressEvents;
            SuppressEvents = true;
            ConnectionStates[connectionStateType].Update(value, ExpiryDurationSeconds);
            SuppressEvents = eventsSuppressed;
        }
        /// <summary>
        /// Setting the expiry to zero first makes each flag's NextUpdateAt the current time, so
        /// every flag is expired straight after. The old expiry and suppression settings are put
        /// back only after all three setters have run.
        /// </summary>
        public void Reset()
        {
            var exp = ExpiryDurationSeconds;
            var suppressEvents = SuppressEvents;
            SuppressEvents = true;
            ExpiryDurationSeconds = 0;
            IsDeviceOnline = false;
            IsDeviceConnectedMobileNetwork = false;
            IsBackEndAvailable = false;
            ExpiryDurationSeconds = exp;
            SuppressEvents = suppressEvents;
        }

        public bool IsExpired(ConnectionStateType connectionStateType)
        {
            return DateTimeHelper.CurrentDateTime.CompareTo(ConnectionStates[connectionStateType].NextUpdateAt) > 0;
        }

        public override string ToString()
        {
            return $"IsDeviceOnline:{IsDeviceOnline}, IsDeviceConnectedMobileNetwork:{IsDeviceConnectedMobileNetwork}, IsBackEndAvailable:{IsBackEndAvailable}";
        }
    }

    public class ConnectionStateModel
    {
        public ConnectionStateType ConnectionStateType { get; set; }
        public bool ConnectionState { get; set; }
        public bool LastConnectionState { get; set; }
        public DateTime NextUpdateAt { get; set; }

        /// <summary>
        /// ConnectionState always passes its own expiry, so the 30-second default applies only to
        /// direct callers. LastConnectionState is overwritten on every call, so it only holds the
        /// value from the previous call.
        /// </summary>
        public bool Update(bool value, double expiryDurationInSeconds = 30)
        {
            ConnectionState = value;
            NextUpdateAt = DateTimeHelper.CurrentDateTime.AddSeconds(expiryDurationInSeconds);
            var hasStateChanged = ConnectionState != LastConnectionState;
            LastConnectionState = ConnectionState;

            return hasStateChanged;
        }
    }
}
