/*
 * A region code with its description and group.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public class RegionCode
    {
        public string Group { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
    }
}
