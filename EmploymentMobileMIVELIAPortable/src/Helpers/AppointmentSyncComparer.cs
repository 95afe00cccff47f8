/*
 * Two appointments count as the same when Id, Type and Category all match, and when that shared Id
 * is 0 their start time and duration must also match.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Helpers
{
    public class AppointmentSyncComparer : IEqualityComparer<Appointment>
    {
        bool IEqualityComparer<Appointment>.Equals(Appointment syncItem, Appointment dataItem)
        {
            var isEqual = (syncItem.Id.Equals(dataItem.Id) && syncItem.Type == dataItem.Type && syncItem.Category == dataItem.Category);
            if (isEqual)
            {
                if (syncItem.Id.Equals(0))
                {
                    isEqual = (syncItem.StartDateTime.CompareTo(dataItem.StartDateTime) == 0 && syncItem.Duration.Equals(dataItem.Duration));
                }
            }
            return isEqual;
        }

        int IEqualityComparer<Appointment>.GetHashCode(Appointment item)
        {
            // Hashing on Id alone agrees with Equals, because every equal pair shares an Id. All
            // Id-0 appointments land in one bucket and are then told apart by time and duration.
            return item.Id.GetHashCode();
        }
    }
}
