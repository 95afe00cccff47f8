/*
 * Wraps a list of Portable.Epp, read from the JSON key "EppList", with a plan site code.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class EppList
  {
    [JsonProperty("EppList")]
    public List<Portable.Epp> List { get; set; }

    public string PlanSiteCode { get; set; }
  }
}
