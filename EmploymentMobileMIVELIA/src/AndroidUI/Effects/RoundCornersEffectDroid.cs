/*
 * Clips a Forms view to a rounded rectangle on Android. OnAttached saves the outline provider of
 * the native control, or of the container when there is no control, and swaps in a nested
 * provider. That provider builds a rounded rect from the element's corner radius and its Forms
 * size, and outline clipping is turned on. OnDetached puts the saved provider back on the same
 * kind of view and turns clipping off. Errors while attaching are logged, not thrown.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.XForms.Effects;
using Serilog;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using FormsView = Xamarin.Forms.View;

[assembly: ResolutionGroupName(RoundCornersEffect.GroupName)]
[assembly: ExportEffect(typeof(Employment.Mobile.MIVELIA.AndroidUI.Effects.RoundCornersEffectDroid), RoundCornersEffect.EffectName)]

namespace Employment.Mobile.MIVELIA.AndroidUI.Effects
{
    public class RoundCornersEffectDroid : PlatformEffect
    {
        /// <summary>
        /// This is the provider in place before attaching, restored by OnDetached. It stays null
        /// when neither Control nor Container exists.
        /// </summary>
        private ViewOutlineProvider originalProvider;

        protected override void OnAttached()
        {
            try
            {
                // Control is preferred, and Container is used for elements that are rendered
                // without a native control.
                if (Control != null)
                {
                    originalProvider = Control.OutlineProvider;
                    Control.OutlineProvider = new CornerRadiusOutlineProvider(Element);
                    Control.ClipToOutline = true;
                }
                else if (Container != null)
                {
                    originalProvider = Container.OutlineProvider;
                    Container.OutlineProvider = new CornerRadiusOutlineProvider(Element);
                    Container.ClipToOutline = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "RoundCornersEffectDroid.OnAttached: Failed to set property: " + ex.Message);
            }
        }

        /// <summary>
        /// Control is checked before Container, in the same order as OnAttached, so the provider
        /// goes back on the view it was taken from.
        /// </summary>
        protected override void OnDetached()
        {
            if (Control != null)
            {
                Control.OutlineProvider = originalProvider;
                Control.ClipToOutline = false;
            }
            else if (Container != null)
            {
                Container.OutlineProvider = originalProvider;
                Container.ClipToOutline = false;
            }
        }

        /// <summary>
        /// The outline is computed on request from the Forms element, so each request reads the
        /// current corner radius, width and height.
        /// </summary>
        private class CornerRadiusOutlineProvider : ViewOutlineProvider
        {
            private Element _element;

            public CornerRadiusOutlineProvider(Element formsElement)
            {
                _element = formsElement;
            }

            public override void GetOutline(AView view, Outline outline)
            {
                int cornerRadius = RoundCornersEffect.GetCornerRadius(_element);
                // Forms sizes are in density-independent units, so they are multiplied by the
                // display density. For example, a width of 100 at density 2.5 gives a 250 px rect.
                // The corner radius is not multiplied, so it is applied as pixels.
                float density = view.Resources.DisplayMetrics.Density;

                double viewWidth = (double)_element.GetValue(VisualElement.WidthProperty) * density;
                double viewHeight = (double)_element.GetValue(VisualElement.HeightProperty) * density;
                // The cast truncates, so 250.8 px becomes 250.
                Android.Graphics.Rect rect = new Android.Graphics.Rect(0, 0, (int)viewWidth, (int)viewHeight);
                outline.SetRoundRect(rect, (int)cornerRadius);
            }
        }
    }

}
