using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    /// <summary>
    /// A skill on the career profile. Id -1 marks a new skill not yet saved; a deleted skill is
    /// sent back with IsDeleted set. Version holds raw bytes.
    /// </summary>
    public class Skill
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public bool IsTopSkill { get; set; }
        public bool IsDeleted { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public byte[] Version { get; set; }
    }
}
