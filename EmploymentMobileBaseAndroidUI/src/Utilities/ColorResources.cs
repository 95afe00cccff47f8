/*
 * Parses a hex color string such as "#FF0000" once and caches the Color under that exact string,
 * so "#ff0000" gets its own entry. A string that ParseColor rejects throws and is not cached.
 */
using Android.Graphics;
using System.Collections.Generic;

namespace Employment.Mobile.Base.AndroidUI.Utilities
{
    public static class ColorResources
    {
        private static Dictionary<string, Color> CachedColorResources = new Dictionary<string, Color>();

        public static Color GetColorResource(string colorHex)
        {
            if (!CachedColorResources.ContainsKey(colorHex))
            {
                CachedColorResources.Add(colorHex, Android.Graphics.Color.ParseColor(colorHex));
            }

            return CachedColorResources[colorHex];
        }
    }
}
