/*
 * Groups a plan's sequence, type, source, integrity number and site code with the job seeker's
 * approval status; the numeric identifiers are nullable.
 */
using Employment.Mobile.Base.Portable;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class ApproveRequest
  {
    public long? PlanSequenceNumber { get; set; }
    public string PlanType { get; set; }
    public string PlanSourceType { get; set; }
    public long? PlanIntegrityControlNumber { get; set; }
    public string JobSeekerApprovalStatus { get; set; }
    public string PlanSiteCode { get; set; }
  }
}
