/*
 * Same add-or-remove pattern as the border effect, keyed on an integer radius rather than a flag.
 */
using System.Linq;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Effects
{
    /// <summary>
    /// Rounds the corners of a view. Setting CornerRadius above 0 adds the effect, 0 removes it; the
    /// platform effect (Android: RoundCornersEffectDroid, exported under GroupName.EffectName)
    /// reads CornerRadius.
    /// </summary>
    public class RoundCornersEffect : RoutingEffect
    {
        /// <summary>
        /// Shares the border effect's group, so both are resolved under one prefix, with EffectName
        /// "RoundCornersEffect".
        /// </summary>
        public const string GroupName = BorderEffect.GroupName;
        public const string EffectName = nameof(RoundCornersEffect);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(int), typeof(RoundCornersEffect), 0, propertyChanged: OnCornerRadiusChanged);

        public RoundCornersEffect() : base($"{GroupName}.{EffectName}")
        {
        }

        public static int GetCornerRadius(BindableObject view) => (int)view.GetValue(CornerRadiusProperty);

        public static void SetCornerRadius(BindableObject view, int value) => view.SetValue(CornerRadiusProperty, value);

        private static void OnCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Element element))
            {
                return;
            }

            // An effect already present is reused, so changing one positive radius to another adds
            // no second effect.
            var effect = element.Effects.OfType<RoundCornersEffect>().FirstOrDefault();
            if ((int)newValue > 0 && effect == null)
            {
                element.Effects.Add(new RoundCornersEffect());
            }
            else if ((int)newValue <= 0 && effect != null)
            {
                element.Effects.Remove(effect);
            }
        }
    }
}
