/*
 * Holds one re-engagement declaration: ids, two CMS item codes and the declaration and detail
 * text.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class ReEngagementDeclaration
    {
        public long ReEngagementDeclarationId { get; set; }
        public int ReEngagementRequirementId { get; set; }
        public string DetailCMSItemCode { get; set; }
        public string DeclarationCMSItemCode { get; set; }
        public string DeclarationText { get; set; }
        public string DeclarationDetailText { get; set; }
    }
}
