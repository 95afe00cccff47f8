/*
 * Asynchronous favourites store addressed by a type, key and user ID triple, with list, add,
 * remove and membership checks.
 */
using Employment.Mobile.Base.Portable;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IFavouriteService
    {
        Task<IEnumerable<FavouriteItem>> ListFavourites(string type, string userId);

        /// <summary>
        /// Generic over the stored object, so a value of any type can be saved under its key.
        /// </summary>
        Task AddFavourite<T>(string type, string key, string userId, T obj);

        Task RemoveFavourite(string type, string key, string userId);

        Task<bool> IsInFavourite(string type, string key, string userId);
    }
}
