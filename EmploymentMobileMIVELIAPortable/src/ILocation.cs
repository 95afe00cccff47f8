/*
 * Location with double coordinates, a float radius and a code string.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface ILocation
    {
        double Latitude { get; set; }

        string LocationCode { get; set; }

        double Longitude { get; set; }

        float Radius { get; set; }
     }
}
