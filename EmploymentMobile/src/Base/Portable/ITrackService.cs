/*
 * Contract for recording analytics events with optional string parameters, plus additional
 * properties keyed by type that can be reset.
 */
using System.Collections.Generic;

using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable
{
    public interface ITrackService
    {
        Dictionary<AdditionalAnalyticsType, string> AnalyticsAdditionalProperties { get; }
        void TrackEvent(string eventId, Dictionary<string, string> parameters = null);
        void ResetAdditionalProperties();
    }
}
