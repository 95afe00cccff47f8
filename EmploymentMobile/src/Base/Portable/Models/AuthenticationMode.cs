/*
 * How much sign-in a feature needs. Anonymous is 0 and the default.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public enum AuthenticationMode
    {
        Anonymous = 0,
        NotRequired = 1,
        Required = 2
    }
}
