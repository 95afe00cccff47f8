using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;

using Employment.Mobile.Base.Portable.IoC;

using Serilog;

using SQLite;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Base class for local cache - handling all request in a thread-safe environment
    /// </summary>
    public class BaseLocalCache
    {
        /// <summary>
        /// Static, so one lock is shared by every cache instance and subclass, not one per
        /// instance.
        /// </summary>
        protected static readonly Mutex _mutex = new Mutex ();

        protected Connection _connection;

        /// <summary>
        /// Wait limit in milliseconds. If the lock is not acquired in time, the operation is
        /// skipped and the method returns its default: false, null, 0 or -1.
        /// </summary>
        protected readonly int _timeout = 3000;

        /// <summary>
        /// Init the new instance of <see cref="BaseLocalCache"/> class.
        /// </summary>
        /// <param name="connection">Connection.</param>
        public BaseLocalCache(Connection connection = null)
        {
            // With no connection passed in, all caches share the container-resolved app
            // connection.
            _connection = connection ?? ServiceFactory.Resolve<AppDatabaseConnection>();
        }

        /// <summary>
        /// Creates a standard table for the provided T type.
        /// </summary>
        /// <typeparam name="T">The type of table to create.</typeparam>
        /// <returns>Boolean value indicating if the table is created successfully.</returns>
        public bool CreateTable <T>() where T : new()
        {
            var result = false;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    // Returns true only when the table is newly created. A table that already
                    // exists, even if migrated, gives false.
                    result = _connection.CreateTable<T>() == CreateTableResult.Created;
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( ex, $"BaseLocalCache.CreateTable: error: {ex.Message}" );
                }
                
                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }
            
            return result;
        }

        /// <summary>
        /// Determines whether the provided Type has existing table.
        /// </summary>
        /// <typeparam name="T">The type of Type to check.</typeparam>
        /// <returns>Boolean value indicating if the Type has existing table.</returns>
        public bool Exists <T>() where T : new()
        {
            var result = false;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    // Matches the table by the CLR type name, so this only works for types whose
                    // table name equals the class name.
                    result = _connection.CreateCommand( "SELECT name FROM sqlite_master WHERE type='table' AND name=?", typeof(T).Name ).ExecuteScalar<string>() != null;
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( $"BaseLocalCache.Exists error: {ex.Message}" );
                    result = false;
                }
                
                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }

            return result;
        }

        /// <summary>
        /// Determines whether or not records exist for the current database type according to the provided predicate.
        /// </summary>
        /// <typeparam name="T">The type of records to retrieve.</typeparam>
        /// <param name="predicate">The predicate.</param>
        /// <returns>Boolean value indicating if records exist.</returns>
        public bool HasRecords <T>(Expression <Func <T, bool>> predicate = null) where T : new()
        {
            // Checking first avoids querying a missing table. Exists takes and releases the lock
            // before this method takes it again.
            if( !Exists <T>() )
            {
                return false;
            }

            var result = false;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    var query = _connection.Table <T>();

                    if( predicate != null )
                    {
                        query = query.Where( predicate );
                    }

                    result = query.Any();
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.HasRecords error: " + ex.Message );

                    // Reset the error state
                    result = false;
                }
                finally
                {
                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }

            return result;
        }

        /// <summary>
        /// Gets all row of database of the current database type.
        /// </summary>
        /// <typeparam name="T">The type of data to retrieve.</typeparam>
        /// <param name="predicate">The predicate.</param>
        /// <returns>An enumerable collection of the provided Type.</returns>
        public IEnumerable <T> GetAll <T>(Expression <Func <T, bool>> predicate = null) where T : new()
        {
            // Null is returned on timeout or SQLite error, while an empty list means no matching
            // rows, so callers must check for null.
            IEnumerable <T> result = null;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    var query = _connection.Table <T>();

                    if( predicate != null )
                    {
                        query = query.Where( predicate );
                    }
                    
                    // ToList runs the query while the lock is held. A lazy sequence would run
                    // after the lock is released.
                    result = query.AsEnumerable().ToList();
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.GetAll error: " + ex.Message );
                }
                finally
                {
                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }

            return result;
        }

        /// <summary>
        /// Gets all row of database of the current database type with order by.
        /// </summary>
        /// <typeparam name="T">The type of data to retrieve.</typeparam>
        /// <param name="predicate">The predicate.</param>
        /// <param name="orderBy">Order by.</param>
        /// <param name="descending">Whether the result should be in descending order.</param>
        /// <returns>An enumerable collection of the provided Type.</returns>
        public IEnumerable <T> GetAll <T, TValue>(Expression <Func <T, bool>> predicate = null, Expression <Func <T, TValue>> orderBy = null, bool? descending = false) where T : new()
        {
            IEnumerable <T> result = null;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    var query = _connection.Table <T>();

                    if( predicate != null )
                    {
                        query = query.Where( predicate );
                    }

                    if( orderBy != null )
                    {
                        // Descending is a nullable bool, and only true sorts descending. Null or
                        // false sorts ascending.
                        if( descending == true )
                        {
                            query = query.OrderByDescending( orderBy );
                        }
                        else
                        {
                            query = query.OrderBy( orderBy );
                        }
                    }
                    
                    result = query.AsEnumerable().ToList();
                }
                catch( SQLiteException ex )
                {

                    Log.Verbose( "BaseLocalCache.GetAll error: " + ex.Message );
                }
                finally
                {
                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }
            
            return result;
        }

        /// <summary>
        /// Save (insert or update) a signle row of the provided type for a database.
        /// </summary>
        /// <returns>Boolean value indicating if the save succesfully.</returns>
        /// <param name="item">The item.</param>
        /// <typeparam name="T">The type of data to save.</typeparam>
        /// <remarks> Has an issue where reference objects cause 
        /// "Warning: Invalid: Cannot update HomeLink: it has no PK" AND
        /// Access to closed file
        /// </remarks>
        public bool Save <T>(T item) where T : new()
        {
            int result = 0;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    // Update returns 0 when no row has the item's primary key, and only then is
                    // the item inserted. An auto-increment key is written back to the item on
                    // insert.
                    if( _connection.Update( item ) == 0 ) 
                    {
                        _connection.Insert( item );
                    }

                    // Set only when no SQLite error is thrown, so true means the update or insert
                    // finished.
                    result = 1;
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.Save error: " + ex.Message );
                }
                finally
                {
                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }

            return result > 0;
        }

        /// <summary>
        /// Saves the array of items.
        /// </summary>
        /// <returns>Number of rows saved.</returns>
        /// <param name="items">Items.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public int SaveAll <T>(IEnumerable <T> items) where T : new()
        {
            var rows = 0;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    // Each item is written as it comes, with no transaction. If an error occurs,
                    // earlier rows stay saved and the count returned covers only those rows.
                    foreach( var item in items )
                    {
                        if( _connection.Update( item ) == 0 ) 
                        {
                            _connection.Insert( item );
                        }
                        
                        rows++;
                    }
                }
                catch( SQLiteException ex )
                {

                    Log.Verbose( "BaseLocalCache.SaveAll error: " + ex.Message );
                }
                finally
                {
                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }

            return rows;
        }

        /// <summary>
        /// Delete a single row from the database with the provided item.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// <returns>The number of rows that are deleted from the database.</returns>
        public bool Delete <T>(T item) where T : new()
        {
            int result = 0;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    result = _connection.Delete( item );
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.Delete error: " + ex.Message );
                }
                finally
                {
                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }

            return result > 0;
        }

        /// <summary>
        /// Deletes the row from the table according to the provided predicate.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        /// <typeparam name="T">The type of data to delete.</typeparam>
        /// <returns>An int value representing the number of rows removed.</returns>
        public int Delete <T>(Expression <Func <T, bool>> predicate) where T : new()
        {
            int result = 0;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    // A null predicate deletes nothing and returns 0, so it never clears the
                    // table.
                    if( predicate != null )
                    {
                        result = _connection.Table <T>().Delete( predicate );
                    }
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.Delete error: " + ex.Message );
                }
                finally
                {
                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes all row for the provided type database table.
        /// </summary>
        /// <returns>The number of rows that were removed.</returns>
        /// <typeparam name="T">The type of data to remove.</typeparam>
        public int DeleteAll <T>() where T : new()
        {
            int result = 0;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    var tableMapping = _connection.GetMapping( typeof(T) );
                    result           = _connection.DeleteAll( tableMapping );
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.DeleteAll error: " + ex.Message );
                }

                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }

            return result;
        }

        /// <summary>
        /// Get the value of the provided key.
        /// </summary>
        /// <returns>The provided Table Type with single row.</returns>
        /// <param name="key">Key.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public T Get <T>(string key) where T : new()
        {
            var result = default(T);

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    var tableMapping = _connection.GetMapping( typeof(T) );
                    // Looks the row up by primary key using the mapped by-key SQL. Returns default
                    // when there is no row or the lock is not acquired.
                    result = _connection.Query <T>( tableMapping.GetByPrimaryKeySql, key ).FirstOrDefault();

                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.Get error: " + ex.Message );
                }

                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }

            return result;
        }

        /// <summary>
        /// Get a single value of the table according to the provided predicate.
        /// </summary>
        /// <returns>The provided Table Type with single row.</returns>
        /// <param name="predicate">The predicate.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public T Get <T>(Expression <Func <T, bool>> predicate) where T : new()
        {
            var result = default(T);

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    var query = _connection.Table <T>();

                    if( predicate != null )
                    {
                        query = query.Where( predicate );
                    }

                    result = query.FirstOrDefault();

                } catch (SQLiteException ex)
                {
                    Log.Verbose( $"BaseLocalCache.Get error: {ex.Message}" );
                }
                finally
                {
                    // 3. Release the mutex
                    _mutex.ReleaseMutex();
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the specified type with provided id.
        /// </summary>
        /// <returns>The single value of the provided type.</returns>
        /// <param name="id">The ID of the object in the table</param>
        /// <typeparam name="T">The type of the data.</typeparam>
        public T Get <T>(int id) where T : new()
        {
            var result = default(T);

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    var tableMapping = _connection.GetMapping( typeof(T) );
                    result           = _connection.Query <T>( tableMapping.GetByPrimaryKeySql, id ).FirstOrDefault();
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.Get error: " + ex.Message );
                }
                
                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }

            return result;
        }

        /// <summary>
        /// Executes a "non query", which is considered any command that does not return any data.
        /// When using any data manipulation method such as Insert() or Update(),
        /// this method is called under the hood to carry out the specified task.
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="parameters"></param>
        /// <returns>Returns the number of rows modified; else -1 if the query fails.</returns>
        public int ExecuteNonQuery(string commandText, IDictionary <string, object> parameters)
        {
            var result = -1;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    var cmd = _connection.CreateCommand( commandText );

                    // Parameters must not be null, and each key is bound by name to the matching
                    // placeholder in the command text.
                    foreach( var param in parameters )
                    {
                        cmd.Bind( param.Key, param.Value );
                    }

                    result = cmd.ExecuteNonQuery();
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( $"BaseLocalCache.ExecuteNonQuery error: {ex.Message}" );
                }
                
                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }

            return result;
        }

        /// <summary>
        /// Calls sql with no args and returns the first column of any result.
        /// </summary>
        /// <param name="sql"></param>
        /// <typeparam name="T">Scalar type</typeparam>
        /// <returns>Returns the first column of any result, if not found null.</returns>
        public T ExecuteScalar <T>(string sql) where T : new()
        {
            var result = default(T);

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    result = _connection.ExecuteScalar <T>( sql );
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( "BaseLocalCache.ExecuteScalar error: " + ex.Message );
                }
                
                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }

            return result;
        }

        /// <summary>
        /// Executes a "raw" SQL query and returns the number of affected rows.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="args"></param>
        /// <returns>Returns the number of rows modified; else -1 if the query fails.</returns>
        public int Execute(string sql, params object[] args)
        {
            var result = -1;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    result = _connection.Execute( sql, args );
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( $"BaseLocalCache.Execute error: {ex.Message}" );
                }

                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }
            
            return result;
        }

        /// <summary>
        /// Executes a "raw" SQL query and returns collection rows of the provided type, filtered
        /// by the where clause.
        /// </summary>
        /// <param name="sql">Raw SQL string to execute.</param>
        /// <param name="args">Optional arguments to bind to the SQL statement that contains the "where clause".</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>A collection of the provided type populated with any records from the database after the query has been executed.</returns>
        public List <T> Query <T>(string sql, params object[] args) where T : new()
        {
            List <T> result = null;

            // 1. Wait for access
            if( _mutex.WaitOne( _timeout ) )
            {
                // 2. Do critical actions
                try
                {
                    // Builds the table mapping for T before the query so the result rows can be
                    // materialised.
                    _connection.GetMapping( typeof(T) );
                    result = _connection.Query <T>( sql, args );
                }
                catch( SQLiteException ex )
                {
                    Log.Verbose( $"BaseLocalCache.Query error: {ex.Message}" );
                }
                
                // 3. Release the mutex
                _mutex.ReleaseMutex();
            }

            return result;
        }
    }
}
