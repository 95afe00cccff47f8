namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    /// <summary>
    /// A provider site contract offered for a DES provider transfer. A non-empty ContractId tells
    /// it apart from serialised provider details.
    /// </summary>
    public class ProviderContract
    {
        public string ContractId { get; set; }
        public string SiteCode { get; set; }
        public string ContractTypeCode { get; set; }
        public string SiteSpecialty { get; set; }
        public string SiteSpecialtyDescription { get; set; }
        public string Description { get; set; }
        public string Locality { get; set; }
    }
}
