/*
 * Like EppList, but the list property is itself named EppList, and PlanOgCode is added.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class EppListModel
  {
    public List<Portable.Epp> EppList { get; set; }

    public string PlanSiteCode { get; set; }

    public string PlanOgCode { get; set; }
  }
}
