/*
 * Keeps one provider-contact record per jobseeker and site code in the local cache by giving an
 * incoming item the Id of any stored match before saving it.
 */
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ContactMyProviderDAL : BaseLocalCache
    {
        public void Save(ContactMyProvider item)
        {
            ContactMyProvider itemExists = GetByJobseekerIdAndSiteCode(item.JobseekerId, item.SiteCode);
            if (itemExists != null)
            {
                // Reusing the stored Id makes the save address the existing record for this
                // jobseeker and site code instead of a new one.
                item.Id = itemExists.Id;
            }
            Save<ContactMyProvider>(item);
        }

        public ContactMyProvider GetByJobseekerIdAndSiteCode(long jobseekerId, string siteCode)
        {
            return Get<ContactMyProvider>(x => x.JobseekerId == jobseekerId && x.SiteCode == siteCode);
        }
    }
}
