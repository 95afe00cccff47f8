/*
 * Pairs an email address with its numeric id.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    public class JobSeekerEmail
    {
        public int EmailId { get; set; }
        public string EmailAddress { get; set; }
    }
}
