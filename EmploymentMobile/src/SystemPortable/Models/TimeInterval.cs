/*
 * Time units together with Start, End and Break markers.
 */
namespace Employment.Mobile.SystemPortable.Models
{
    public enum TimeInterval
    {
        Hours,

        Minutes,

        Seconds,

        Start,

        End,

        Break
    }
}
