/*
 * Declares no members, so an instance carries no data.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker.Inbox
{
	public class EssMessage
	{
	}
}
