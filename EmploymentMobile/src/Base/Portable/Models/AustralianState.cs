/*
 * Holds one state's code, name and image resource, with a flag that marks the last item of a list.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public class AustralianState
    {
        public string StateCode { get; set; }
        public string StateName { get; set; }
        public string ImageResource { get; set; }
        public bool IsLastItem { get; set; }
    }
}
