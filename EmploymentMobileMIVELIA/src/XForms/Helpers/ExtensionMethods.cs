using System;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
    /// <summary>
    /// Small extensions used by the list controllers and the code-built pages.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Reads an enum member from its name (any case) or number; an empty, unknown or undefined
        /// value gives defaultValue, never an exception.
        /// </summary>
        public static T ParseEnum<T>(this T defaultValue, string value) where T : struct, Enum
        {
            return Enum.TryParse(value, true, out T result) && Enum.IsDefined(typeof(T), result) ? result : defaultValue;
        }

        /// <summary>
        /// As ParseEnum(defaultValue, value), called on any member of the enum.
        /// </summary>
        public static T ParseEnum<T>(this T member, string value, T defaultValue) where T : struct, Enum
        {
            return ParseEnum(defaultValue, value);
        }

        /// <summary>
        /// Binds property to path on the element's BindingContext and returns the element, so a
        /// view can be built and bound in one expression.
        /// </summary>
        public static T Bind<T>(this T bindable, BindableProperty property, string path) where T : BindableObject
        {
            bindable.SetBinding(property, path);
            return bindable;
        }
    }
}
