/*
 * Holds the locations shown on a map page, always giving back a list even when no locations have
 * been set.
 */
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public class MapPage
    {
        public Location SelectedLocation { get; set; }

        private List<Location> _locations;
        public List<Location> Locations
        {
            get
            {
                // When the list is null or empty, this returns a new one-item list holding
                // SelectedLocation, and that item is null if SelectedLocation is also unset.
                return _locations?.Any() == true ? _locations : new List<Location>() { SelectedLocation };
            }
            set
            {
                _locations = value;
            }
        }
    }
}
