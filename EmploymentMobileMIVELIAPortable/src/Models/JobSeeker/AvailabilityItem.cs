/*
 * Pairs one available-day code with one available-time code; ProfileRules.DefaultAvailability
 * holds a sequence of these.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class AvailabilityItem
	{
		public string AvailableDayCode { get; set; }
		public string AvailableTimeCode { get; set; }
	}
}
