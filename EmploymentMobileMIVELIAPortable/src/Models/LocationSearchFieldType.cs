/*
 * Location search field kinds such as PostCode, Suburb, recent locations and MyLocation; None is
 * zero.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public enum LocationSearchFieldType
    {
        None,
        PostCode,
        Suburb,
        State,
        Both,
        RecentLocations,
        ValidationError,
        Address,
        Location,
        LocationName,
        MyLocation,
        Region
    }
}
