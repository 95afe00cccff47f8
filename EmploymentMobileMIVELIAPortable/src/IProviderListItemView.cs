/*
 * One provider row with a position, a favourite flag, text and a SiteRating, reporting favourite
 * taps through an int callback that the presenter assigns.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable
{
    using Models;
    using System;

    public interface IProviderListItemView
    {
        int ItemPosition { set; get; }

        bool IsFavorite { set; get; }

        String Title { set; get; }
        String Location { set; get; }
        String Description { set; get; }
        SiteRating StarRating { set; get; }

        Action<int> FavouriteClicked { set; get; }
    }
}
