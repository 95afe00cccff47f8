/*
 * XAML markup extension that turns its Source text into an image loaded from an embedded resource,
 * or yields null when Source is unset.
 */
using System;
using System.Reflection;
using Employment.Mobile.MIVELIA.Portable;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Extensions
{
    [ContentProperty (nameof (Source))]
    public class ImageResourceExtension : IMarkupExtension {
        public string Source { get; set; }

        public object ProvideValue (IServiceProvider serviceProvider)
        {
            if (Source == null) {
                return null;
            }

            // The resource is looked up in the assembly that defines ActivityService, so the name
            // must match a resource embedded there.
            return ImageSource.FromResource (Source, typeof (ActivityService).GetTypeInfo ().Assembly);
        }
    }
}
