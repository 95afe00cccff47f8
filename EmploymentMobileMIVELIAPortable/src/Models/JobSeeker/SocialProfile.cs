/*
 * One social-network link on a job seeker's profile: a site code, a partial URL, the owning job
 * seeker and profile ids, created and updated audit fields, an IsDeleted flag and a byte-array
 * Version.
 */
using System;
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    public class SocialProfile
    {
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public int Id { get; set; }
        public bool IsDeleted { get; set; }
        public long JobSeekerId { get; set; }
        public int JobSeekerProfileId { get; set; }
        public string PartialProfileUrl { get; set; }
        public string SocialNetworkingSiteCode { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public byte[] Version { get; set; }
    }
}
