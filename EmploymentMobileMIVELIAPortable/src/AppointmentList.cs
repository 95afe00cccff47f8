/*
 * Wraps a list of appointments under the JSON key "List".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class AppointmentList
    {
        [JsonProperty("List")]
        public List<Appointment> List { get; set; }
    }
}
