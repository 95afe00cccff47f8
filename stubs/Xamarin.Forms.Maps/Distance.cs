// Stand-in for Xamarin.Forms.Maps.Distance: a length kept in metres.
namespace Xamarin.Forms.Maps
{
    public readonly struct Distance
    {
        private Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }
}
