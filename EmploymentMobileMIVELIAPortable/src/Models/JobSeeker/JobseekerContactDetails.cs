/*
 * Groups one email, held as a JobSeekerEmail with its id, with any number of phone entries.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    public class JobseekerContactDetails
    {
        public JobSeekerEmail EmailAddress { get; set; }
        public IEnumerable<JobSeekerPhone> PhoneNumbers { get; set; }
    }
}
