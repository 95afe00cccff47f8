/*
 * Gives every view two attached properties, BorderColor and HasBorderEffect. Turning
 * HasBorderEffect on or off adds or removes a BorderEffect from the view's Effects. BorderColor is
 * only stored on the view, for the platform side to read.
 */
using System.Linq;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Effects
{
    /// <summary>
    /// Colours the border of a view (an invalid field). Setting HasBorderEffect adds or removes the
    /// effect; the platform effect (Android: BorderColorEffectDroid, exported under
    /// GroupName.EffectName) reads BorderColor when it attaches.
    /// </summary>
    public class BorderEffect : RoutingEffect
    {
        public const string GroupName = "Employment.Mobile.MIVELIA";
        public const string EffectName = "BorderColorEffect";

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.CreateAttached("BorderColor", typeof(Color), typeof(BorderEffect), Color.Default);

        public static readonly BindableProperty HasBorderEffectProperty =
            BindableProperty.CreateAttached("HasBorderEffect", typeof(bool), typeof(BorderEffect), false, propertyChanged: OnHasBorderEffectChanged);

        /// <summary>
        /// The resolution name must match the name the platform effect is exported under, or the
        /// effect is not found.
        /// </summary>
        public BorderEffect() : base($"{GroupName}.{EffectName}")
        {
        }

        public static Color GetBorderColor(BindableObject view) => (Color)view.GetValue(BorderColorProperty);

        public static void SetBorderColor(BindableObject view, Color value) => view.SetValue(BorderColorProperty, value);

        public static bool GetHasBorderEffect(BindableObject view) => (bool)view.GetValue(HasBorderEffectProperty);

        public static void SetHasBorderEffect(BindableObject view, bool value) => view.SetValue(HasBorderEffectProperty, value);

        private static void OnHasBorderEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only an Element has an Effects collection; any other bindable is left alone.
            if (!(bindable is Element element))
            {
                return;
            }

            // Looking up an existing instance first keeps a view from getting two border effects
            // when the property is set to true more than once.
            var effect = element.Effects.OfType<BorderEffect>().FirstOrDefault();
            if ((bool)newValue && effect == null)
            {
                element.Effects.Add(new BorderEffect());
            }
            else if (!(bool)newValue && effect != null)
            {
                element.Effects.Remove(effect);
            }
        }
    }
}
