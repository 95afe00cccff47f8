using Employment.Mobile.Base.Portable.Models;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Contains base logic for analytic services
    /// </summary>
    public class BaseTrackService : ITrackService
    {
        /// <summary>
        /// Every enum value has an entry after construction, so each tracked event carries all
        /// additional properties, empty ones included.
        /// </summary>
        public Dictionary<AdditionalAnalyticsType, string> AnalyticsAdditionalProperties { get; private set; } = new Dictionary<AdditionalAnalyticsType, string>();

        public BaseTrackService()
        {
            ResetAdditionalProperties();
        }

        public void ResetAdditionalProperties()
        {
            foreach (AdditionalAnalyticsType additionalAnalyticsType in Enum.GetValues(typeof(AdditionalAnalyticsType)))
            {
                AnalyticsAdditionalProperties[additionalAnalyticsType] = string.Empty;
            }
        }

        /// <summary>
        /// Sends the event
        /// </summary>
        /// <param name="eventId">The Id of the event</param>
        /// <param name="parameters">The parameters of the event</param>
        protected virtual void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
        }

        /// <summary>
        /// Starts tracking and reporting on an event
        /// </summary>
        /// <param name="eventId">The Id of the event</param>
        /// <param name="parameters">The parameters of the event</param>
        public void TrackEvent(string eventId, Dictionary<string, string> parameters = null)
        {
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }

            // Add throws if the caller's dictionary already holds a key equal to an additional
            // property name; the caller's dictionary is also modified in place.
            foreach (KeyValuePair<AdditionalAnalyticsType, string> entry in AnalyticsAdditionalProperties)
            {
                parameters.Add(string.Format("{0}", entry.Key), entry.Value);
            }

            // Parameter keys go through the same cleaning as event ids, so they are also
            // lowercased and cut to 40 characters.
            var cleanedEventId = FixEventId(eventId);
            var cleanedEventParams = FixEventParams(parameters);

            SendEvent(cleanedEventId, cleanedEventParams);
        }

        /// <summary>
        /// Follow Firebase Analytics standards.
        /// Event name must be between 1 & 40 characters long. Can only use A-Z, a-z, 0-9 and _
        /// </summary>
        /// <param name="eventId">Event id to be cleaned</param>
        /// <returns></returns>
        private string FixEventId(string eventId)
        {
            if (string.IsNullOrWhiteSpace(eventId))
            {
                return "unknown_tracked_event";
            }

            // Each run of disallowed characters becomes one underscore, e.g. "Job Search - Saved"
            // becomes "Job_Search_Saved" and then "job_search_saved".
            eventId = Regex.Replace(eventId, @"[^a-zA-Z0-9_]+", "_", RegexOptions.Compiled);

            // Over-long names are logged but still sent, truncated to their first 40 characters.
            if (eventId.Length > 40)
            {
                //Firebase Analytics doesn't support events that long.
                Log.Error(new Exception($"Event name is too long, eventId: {eventId}"), "BaseTrackService.FixEventId");
            }

            var result = eventId.Substring(0, Math.Min(40, eventId.Length)).ToLower();
            return result;
        }
        /// <summary>
        /// Follow Firebase Analytics standards.
        /// Each event has two variables, both are strings with max length of 60 characters, only AZaz09 and _ are allowed
        /// </summary>
        /// <param name="parameters">Event parameters</param>
        /// <returns></returns>
        private Dictionary<string, string> FixEventParams(IDictionary<string, string> parameters)
        {
            var newParameters = new Dictionary<string, string>();
            foreach (var item in parameters)
            {
                // Entries with a null key or value are dropped instead of sent.
                if (item.Key != null && item.Value != null)
                {
                    if (item.Key.Length > 40)
                    {
                        Log.Error(new Exception($"Param name is too long, param: {item.Key}"), "BaseTrackService.FixEventParams");
                    }

                    var paramId = FixEventId(item.Key);

                    if (item.Value.Length > 100)
                    {
                        Log.Error(new Exception($"Param value is too long, param: {item.Value}"), "BaseTrackService.FixEventParams");
                    }

                    // Values are truncated to 100 characters but are not cleaned of other
                    // characters.
                    var paramValue = item.Value.Substring(0, Math.Min(item.Value.Length, 100));

                    // Two keys that clean to the same id make Add throw, e.g. "a b" and "a-b" both
                    // become "a_b".
                    newParameters.Add(paramId, paramValue);
                }
            }

            return newParameters;
        }
    }
}
