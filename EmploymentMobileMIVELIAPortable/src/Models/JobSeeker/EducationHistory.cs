/*
 * Education entry with its own id and an IsUpdated flag; ToString renders it as "Title @
 * Institution - Year".
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class EducationHistory
	{
		public int EducationHistoryId { get; set; }
		public string EducationHistoryTypeCode { get; set; }
		public string Title { get; set; }
		public string Institution { get; set; }
		public string Achievements { get; set; }

		public int Year { get; set; }
		public long? ActivityId { get; set; }
		public bool IsUpdated { get; set; }

		public override string ToString()
		{
			// string.Format prints a null Title or Institution as empty text and an unset Year as
			// 0, as in "Diploma @  - 0".
			return string.Format("{0} @ {1} - {2}", Title, Institution, Year);
		}
	}
}
