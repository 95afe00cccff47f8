/*
 * A referral status flag with its description and code.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    public class JobReferral
    {
        public bool Status { get; set; }

        public string Description { get; set; }

        public string Code { get; set; }
    }
}
