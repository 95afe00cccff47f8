/*
 * Tints the native control's background drawable with the element's border colour when attached.
 * When detached, it puts back the colour filter that the drawable had before.
 */
using Android;
using Android.Graphics;
using Employment.Mobile.MIVELIA.XForms.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Xamarin.Forms.View;

[assembly: ExportEffect(typeof(Employment.Mobile.MIVELIA.AndroidUI.Effects.BorderColorEffectDroid), BorderEffect.EffectName)]

namespace Employment.Mobile.MIVELIA.AndroidUI.Effects
{
    public class BorderColorEffectDroid : PlatformEffect
    {        
        public Android.Graphics.ColorFilter oldBackgroundColor;
        protected override void OnAttached()
        {
            if (Control != null)
            {
                try
                {
                    // The previous filter is kept so OnDetached can restore it. It has to be read
                    // before SetColorFilter below replaces it.
                    oldBackgroundColor = Control.Background.ColorFilter;
                    // SrcIn keeps the alpha shape of the background drawable and paints every
                    // visible pixel in the border colour.
                    Control.Background.SetColorFilter(BorderEffect.GetBorderColor(Element).ToAndroid(), PorterDuff.Mode.SrcIn);
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }        

        protected override void OnDetached()
        {
            try
            {
                if (Control != null)
                    Control.Background.SetColorFilter(oldBackgroundColor);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }
}
