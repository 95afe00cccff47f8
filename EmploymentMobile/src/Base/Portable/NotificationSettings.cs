/*
 * Holds whether notification settings were set and whether they are enabled, plus per-category
 * registration, and defines equality over those values.
 */
using System.Linq;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable
{
    public class NotificationSettings
    {
        public bool NotificationExists { get; set; } // was set or not

        public bool NotificationEnabled { get; set; }

        public NotificationCategory[] NotificationCategories { get; set; }

        /// <summary>
        /// Two settings are equal only when NotificationEnabled matches. When enabled and both
        /// category arrays exist, each of this object's categories must find one with the same
        /// CategoryCode and the same CategoryRegistered in the other. Extra categories in the other
        /// array, a null array on either side, and NotificationExists do not affect the result. For
        /// example, two disabled settings are equal whatever their categories.
        /// </summary>
        public override bool Equals(object obj)
        {
            var equals = false;

            var compareWith = obj as NotificationSettings;
            if (compareWith != null && this.NotificationEnabled == compareWith.NotificationEnabled)
            {
                equals = true;
                if (this.NotificationEnabled && NotificationCategories != null && compareWith.NotificationCategories != null)
                {
                    foreach (var n in NotificationCategories)
                    {
                        var matched = compareWith.NotificationCategories.FirstOrDefault(c => c.CategoryCode == n.CategoryCode);
                        if (matched == null || matched.CategoryRegistered != n.CategoryRegistered)
                        {
                            equals = false;
                            break;
                        }
                    }
                }
            }

            return equals;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
