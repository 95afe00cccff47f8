/*
 * Job seeker document kinds numbered 1 and 2, so zero names no member.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    public enum JobSeekerDocumentType
    {
        Resume = 1,
        CoverLetter = 2
    }
}
