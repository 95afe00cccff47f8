/*
 * Pairs a code and description with a settable Checked flag.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobReferralOption
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public bool Checked { get; set; }
    }
}
