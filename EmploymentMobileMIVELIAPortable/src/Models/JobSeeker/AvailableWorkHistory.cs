using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    /// <summary>
    /// Work items offered for adding to the profile. Either date may be null.
    /// </summary>
    public class AvailableWorkHistory
    {
        public string Title { get; set; }
        public string EmployerName { get; set; }
        public string Description { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }
}
