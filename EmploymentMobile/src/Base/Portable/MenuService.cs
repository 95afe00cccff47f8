/*
 * Parses link strings of the form prefix:name?params, expands short view names into full type
 * names through a stored template, and loads menu items from the database. Flyout menus are then
 * passed through a resolved override.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.Base.Portable
{
    public static class MenuService
    {
        private static string ViewTemplate { get; set; }

        public static void SetDefault(string viewTemplate)
        {
            ViewTemplate = viewTemplate;
        }
        
        public static string GetLinkName(string url)
        {
            // For "app:Home?id=3", i is 3 and q is 8, so the name is "Home". Without a colon, i is
            // -1 and the name starts at index 0.
            var i = url.IndexOf(":", StringComparison.Ordinal);
            var q = url.IndexOf("?", StringComparison.Ordinal);
            if (q == -1)
                q = url.Length;    //if there are no para start at "?"
            return url.Substring(i + 1, q - (i + 1));
        }

        public static string GetLinkPara(string url)
        {
            // "app:Home?id=3" gives "id=3"; a string without "?" gives an empty string.
            var i = url.IndexOf("?", StringComparison.Ordinal);
            return i != -1 ? url.Substring(i + 1) : string.Empty;
        }

        public static string GetLinkFullName(string name, string assemblyName = "")
        {
            var fullName = name;
            //add user full name path if it doesn't already have it
            if (!name.Contains("."))
            {
                // A name without a dot is formatted into ViewTemplate, so SetDefault must run
                // first, because a null template makes string.Format throw.
                fullName = string.Format(ViewTemplate, name);
            }
            else
            {
                //if the assembly name is provided then concat with .assemblyname-specific view name
                if (!string.IsNullOrEmpty(assemblyName))
                {
                    fullName = $"{name}, {assemblyName}";
                }
            }
            return fullName;
        }

        public static List<LinkItem> GetFlyoutMenuItems(MenuType menuType)
        {
            var menus = GetMenuItems(menuType);

            menus = ServiceFactory.Resolve<IMenuOverride>().FlyoutMenuInitialize(menus);

            return menus;
        }

        /// <summary>
        /// A null from the DAL becomes an empty list, so callers always receive a list.
        /// </summary>
        public static List<LinkItem> GetMenuItems(MenuType menuType)
            => ServiceFactory.Resolve<MenuDAL>().GetViews(menuType)?.ToList() ?? new List<LinkItem>();
    }
}
