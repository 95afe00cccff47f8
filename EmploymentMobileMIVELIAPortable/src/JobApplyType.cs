/*
 * Ways a job is applied for: none, by emailing a contact, or online.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public enum JobApplyType
    {
        None,
        EmailContact,
        ApplyOnline
    }
}
