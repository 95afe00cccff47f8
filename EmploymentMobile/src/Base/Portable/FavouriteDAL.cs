/*
 * Keeps favourites per type and user in the FavouriteItem table through the base cache. Adding one
 * first removes any entry with the same type, key and user, stores the object as text, and then
 * trims that user's entries of the type down to a maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using Serilog;
using SQLite;
using ValueType = System.ValueType;

namespace Employment.Mobile.Base.Portable
{
    public class FavouriteDAL : BaseLocalCache
    {
        public IEnumerable <FavouriteItem> ListFavourites(string type, string userId, int max)
        {
            // Sorted ascending by ID, so Take keeps the first max entries in that order. A null
            // result from a failed or timed-out query is passed through.
            var items = GetAll <FavouriteItem, Int32>( it => it.Type == type && it.UserID == userId, it => it.ID );

            if (items != null && items.Any() && items.Count() > max)
            {
                items = items.Take(max);
            }
            
            return items;
        }

        public int SaveAndReturnId(FavouriteItem item)
        {
            // Save tries an update first and inserts only when no row matched. The returned value
            // is the item's ID as it stands after that call.
            Save(item);
            return item.ID;
        }

        public int AddFavourite <T>(string type, string key, string userId, T obj, int max)
        {
            var id = 0;

            try
            {
                RemoveFavourite( type, key, userId );

                string data;

                // Strings are stored as they are and value types through ToString, so 42 becomes
                // "42". Anything else goes to JSON, where a null object becomes "null".
                if (obj is string s)
                {
                    data = s;
                }
                else if (obj is ValueType)
                {
                    data = obj.ToString();
                }   
                else
                {
                    data = JsonConvert.SerializeObject( obj );
                }
                
                id = SaveAndReturnId(new FavouriteItem
                { 
                    Key = key, 
                    Type = type, 
                    UserID = userId, 
                    Data = data, 
                    Timestamp = DateTimeHelper.CurrentDateTime 
                });

                //purge old data
                var args = new object[] {type, userId, max};

                // 1. Wait for access
                if (_mutex.WaitOne(_timeout))
                {
                    // 2. Do critical actions
                    try
                    {
                        // Keeps the newest max rows by _id and deletes the next 100 older ones.
                        // With max 10 and 115 rows, rows 11 to 110 in descending order go and the
                        // 5 oldest remain.
                        Execute(
                            "DELETE FROM [FavouriteItem] WHERE _id in (SELECT _id FROM [FavouriteItem] WHERE Type = ? AND UserID = ? order by _id desc limit 100 offset ?)",
                            args);
                    }
                    catch( SQLiteException ex )
                    {
                        Log.Verbose( ex, "FavouriteDAL.AddFavourite: SQLiteException" );
                    }

                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed; the result stays 0 if the save never ran.
                Log.Debug($"FavouriteDAL.AddFavourite: Exception thrown - {ex.Message}");
            }

            return id;
        }

        public int RemoveFavourite(string type, string key, string userId)
        {
            return Delete <FavouriteItem>(it => it.Type == type && it.Key == key && it.UserID == userId);
        }

        public bool IsInFavourite(string type, string key, string userId)
        {
            return HasRecords <FavouriteItem>(it => it.Type == type && it.Key == key && it.UserID == userId);
        }
    }
}
