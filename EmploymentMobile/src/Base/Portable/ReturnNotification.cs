/*
 * Maps an incoming notification payload. MessageType and MessageDate are read from renamed JSON
 * members and the rest by property name, including an optional numeric id, a link to open, iOS and
 * Android action fields and action parameters.
 */
using System;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable
{
    public class ReturnNotification
    {
        [JsonProperty("ADW_MTY_MessageType")]
        public string MessageType { get; set; }

        [JsonProperty("MessageDT")]
        public DateTime MessageDate { get; set; }
        
        public string Message { get; set; }

        public long? MIVELIA_ID { get; set; }

        public string UrlToOpen { get; set; }

        public string IosAction { get; set; }

        public string AndroidAction { get; set; }

        public string ActionParameters { get; set; }
    }
}
