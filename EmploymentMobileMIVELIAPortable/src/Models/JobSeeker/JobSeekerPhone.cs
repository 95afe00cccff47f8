namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    /// <summary>
    /// Phone number together with its server id. Type is "HOME" or "MOBL".
    /// </summary>
    public class JobSeekerPhone
    {
        public int Id { get; set; }
        public string AreaCode { get; set; }
        public string Number { get; set; }
        public string Type { get; set; }
    }
}
