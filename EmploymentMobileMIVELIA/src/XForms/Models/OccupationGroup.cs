/*
 * Holds occupation view models as a list under an optional header name, plus a ShowInfo flag for
 * the group.
 */
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;

namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public class OccupationGroup : List<OccupationVM>
    {
        public string GroupName { get; set; }
        /// <summary>
        /// An empty or null GroupName hides the header; computed on each read, so it follows later
        /// GroupName changes.
        /// </summary>
        public bool IsVisible => !string.IsNullOrEmpty(GroupName);
        public bool ShowInfo { get; set; }

        public OccupationGroup(string groupName, List<OccupationVM> occupations, bool showInfo = false)
            :base (occupations)
        {
            GroupName = groupName;
            ShowInfo = showInfo;
        }

    }
}
