/*
 * Lets a presenter show or hide a favourite star through a write-only flag.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IFavouriteView
    {
        bool ShowFavouriteStar { set; }
    }
}
