/*
 * Runs each favourites operation on a background task via Task.Run, calling FavouriteDAL inside it
 * so the storage work stays off the calling thread. Listing and adding first look up a per-type
 * record cap with GetMaxRecords and pass it to the DAL; removal and membership checks take no cap.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class FavouriteService : IFavouriteService
    {
        /// <summary>
        /// Expression-bodied, so ServiceFactory.Resolve is called on every read of this property
        /// rather than once per service.
        /// </summary>
        FavouriteDAL _favouriteDAL => ServiceFactory.Resolve<FavouriteDAL>();

        public async Task<IEnumerable<FavouriteItem>> ListFavourites(string type, string userId)
        {
            int max = GetMaxRecords(type);           

            return await Task.Run(() =>
            {
                return _favouriteDAL.ListFavourites(type, userId, max);            
            });
        }

        public async Task AddFavourite<T>(string type, string key, string userId, T obj)
        {
            int max = GetMaxRecords(type);

            // The DAL's return value is dropped here; callers only learn that the add finished.
            await Task.Run(() =>
            {
                return _favouriteDAL.AddFavourite(type, key, userId, obj, max);
            });
        }

        public async Task RemoveFavourite(string type, string key, string userId)
        {
            await Task.Run(() =>
            {
                return _favouriteDAL.RemoveFavourite(type, key, userId);
            });
        }

        public async Task<bool> IsInFavourite(string type, string key, string userId)
        {
            return await Task.Run<bool>(() =>
            {
                return _favouriteDAL.IsInFavourite(type, key, userId);
            });
        }

        /// <summary>
        /// Maps a favourite type code to its record cap: "FJ" and "FP" give 50, "FJSK", "FL" and
        /// "FJV" give 200, and any other code, null included, falls through to 10. For example,
        /// "FJV" fails the first two checks and returns 200.
        /// </summary>
        int GetMaxRecords(string type)
        {           
            // Keep 50 saved jobs
            if (type == "FJ" ||
                type == "FP")
            {
                return 50;
            }
            
            //Keep 200 jobseekers
            if (type == "FJSK" ||
                type == "FL")
            {
                return 200;
            }

            if(type == "FJV")
            {
                return 200;
            }

            return 10; //default
        }
    }
}
