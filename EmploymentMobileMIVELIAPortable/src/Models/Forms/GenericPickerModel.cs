/*
 * Configures a grouped picker: its title, empty-state text, size and closing behaviour, plus a
 * list of titled groups of PickerItem entries.
 */
using System;
using System.Collections.Generic;

using Xamarin.Essentials;

namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
	public class GenericPickerModel
	{
		public string PickerTitle { get; set; } = String.Empty;

		public string EmptyViewText { get; set; } = "No items to show";

		public string Reason { get; set; }

		/// <summary>
		/// Computed once per instance from the main display: the pixel width is divided by the
		/// density (1 if the density is 0, which avoids dividing by zero), multiplied by 0.9 and
		/// rounded. For example, width 1080 at density 3 gives 360 × 0.9 = 324.
		/// </summary>
		public int PickerWidth { get; set; } = Convert.ToInt32(Math.Round(DeviceDisplay.MainDisplayInfo.Width / (DeviceDisplay.MainDisplayInfo.Density == 0 ? 1 : DeviceDisplay.MainDisplayInfo.Density) * 0.9));

		public int PickerHeight { get; set; } = 350;

		public bool ClosePickerOnSelection { get; set; } = true;

		public List<GenericPickerGroup> PickerGroupsList { get; set; }

	}

	/// <summary>
	/// Each group is itself the list of its items and carries a title, so grouped list views can
	/// use it directly.
	/// </summary>
	public class GenericPickerGroup : List<PickerItem>
	{
		public string Title { get; set; }

		/// <summary>
		/// The base List constructor copies the given items into the group; passing a null list
		/// throws ArgumentNullException.
		/// </summary>
		public GenericPickerGroup(string title, List<PickerItem> pickerItems) : base(pickerItems)
		{
			Title = title;
		}
	}
}
