/*
 * Education entry whose ActivityId and Year are nullable, so either may be absent. In
 * EducationHistory, Year is a plain int.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class AvailableEducationHistory
	{
		public string Achievements { get; set; }
		public long? ActivityId { get; set; }
		public string Institution { get; set; }
		public string QualificationTypeCode { get; set; }
		public string Title { get; set; }
		public int? Year { get; set; }
	}
}
