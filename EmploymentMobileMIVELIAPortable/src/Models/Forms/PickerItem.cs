/*
 * One picker entry: its content and the title of the group it belongs to.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
	public class PickerItem
	{
		public string GroupTitle { get; set; }

		public string ItemContent { get; set; }
	}
}
