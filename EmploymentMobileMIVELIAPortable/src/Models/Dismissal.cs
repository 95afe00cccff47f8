/*
 * Records a dismissal of a resource by a user, with type, sub-type, an optional date until which
 * it holds, and audit fields. All dates are nullable and Version is a string.
 */
using System;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class Dismissal
    {
        public int DismissalId { get; set; }

        public string DismissalType { get; set; }
        public string DismissalSubType { get; set; }

        public string UserId { get; set; }

        public string UserType { get; set; }

        public string ResourceId { get; set; }

        public DateTime? DismissedUntil { get; set; }

        public DateTime? CreatedOn { get; set; }

        public string CreatedBy { get; set; }

        public DateTime? UpdatedOn { get; set; }

        public string UpdatedBy { get; set; }

        public string Version { get; set; }
    }
}
