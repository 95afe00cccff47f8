/*
 * Pairs an exit reason with a flag for whether exit from volunteer services was declared.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class VolunteerExit
	{
		public string ExitReason { get;	set; }
		public bool HasDeclaredExitVolunteerServices { get; set; }
	}
}
