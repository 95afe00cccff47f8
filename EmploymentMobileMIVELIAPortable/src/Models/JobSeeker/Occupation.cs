/*
 * Describes an occupation by code and description, with its related industry code and description
 * and a flag marking legacy occupations.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class Occupation
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public string RelatedIndustryCode { get; set; }
		public string RelatedIndustryDescription { get; set; }
		public bool IsLegacyOccupation { get; set; }
	}
}
