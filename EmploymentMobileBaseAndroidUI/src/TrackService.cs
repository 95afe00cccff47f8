/*
 * Sends tracking events to Firebase Analytics. The FirebaseAnalytics instance is created lazily
 * from the top-most view, and only when that view is an Android Context. Until then, events are
 * silently dropped.
 */
using Employment.Mobile.Base.Portable;
using Firebase.Analytics;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Firebase Tracking Service Implementation
    /// </summary>
    public class TrackService : BaseTrackService
    {
        /// <summary>
        /// Missing dependency resolved the circular injection
        /// </summary>
        private FirebaseAnalytics _firebaseAnalytics;
        private ITopMostViewService _topMostViewService => IoC.ServiceFactory.Resolve<ITopMostViewService>();

        /// <summary>
        /// Firebases the analytics.
        /// </summary>
        /// <value>The firebase analytics.</value>
        public FirebaseAnalytics FirebaseAnalytics
        {
            get
            {
                // Nothing is cached while no Context is available, so each later access tries
                // again until a Context appears.
                if (_firebaseAnalytics == null)
                {
                    if (_topMostViewService.view is Android.Content.Context context)
                    {
                        _firebaseAnalytics = FirebaseAnalytics.GetInstance(context);
                    }
                }
                return _firebaseAnalytics;
            }
        }

        /// <summary>
        /// Sends the track.
        /// </summary>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="parameters">The parameters.</param>
        protected override void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            if (FirebaseAnalytics != null)
            {
                var pairs = new Android.OS.Bundle();
                // A null or empty dictionary sends the event with an empty bundle.
                if (parameters != null && parameters.Any())
                {
                    foreach (var p in parameters)
                    {
                        // A null value is sent as an empty string, and keys are passed through
                        // unchanged.
                        pairs.PutString(p.Key, p.Value ?? string.Empty);
                    }
                }

                FirebaseAnalytics.LogEvent(eventId, pairs);
            }
        }
    }
}
