/*
 * Lists four stretch modes; AspectFit and AspectFill share Uniform's and UniformToFill's values.
 */
namespace Employment.Mobile.MIVELIA.XForms.Extensions
{
    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,
        AspectFit = Uniform,
        AspectFill = UniformToFill
    }
}
