namespace Employment.Mobile.Infrastructure.Adw.CacheProvider
{
	using Base.Portable;
	using Serilog;
	using SQLite;
	using SystemPortable.Helpers;
	using SystemPortable.Models;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Threading.Tasks;

	/// <summary>
	/// Local SQLite cache of code and related code tables, refreshed from the web service at most
	/// once per day per table.
	/// </summary>
	public class CodeProvider : BaseLocalCache
	{
        #region Properties
        /// <summary>
        /// Resolved on every access rather than held, so the registered client is looked up each
        /// call.
        /// </summary>
        IWebServiceClient _webServiceClient => IoC.ServiceFactory.Resolve<IWebServiceClient>();
        #endregion Properties

        #region Constructor
        public CodeProvider()
            : base(IoC.ServiceFactory.Resolve<AdwConnection>())
		{
			this._connection = IoC.ServiceFactory.Resolve<AdwConnection>();
		}
        #endregion Constructor

        #region Public Methods

        public void InitialiseDB()
        {
            // Any CodeType row means the tables already exist and creation is skipped.
            if (this.HasRecords<CodeType>())
            {
 
                return;
            }

            // If the mutex is not obtained within the timeout, the tables are not created and no
            // error is raised.
            if (_mutex.WaitOne(_timeout))
            {
                try
                    {
                    // first create the tables
                    CreateTable<CodeType>();
                    CreateTable<CachedCode>();
                    CreateTable<CachedRelatedCode>();
                }
                catch (SQLiteException ex)
                {
                    // SQLite failures are logged and swallowed, so callers cannot tell whether
                    // creation succeeded.
                    Log.Verbose(ex, "CodeProvider.InitialiseDB: SQLiteException");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// True when the type has never been refreshed or its last refresh was before today,
        /// limiting web calls to one per day.
        /// </summary>
        public bool UpdateRequired(string codeType, bool related)
        {
            var result = Get<CodeType>(x => x.Code == codeType && x.Related == related);
            // A missing row counts as needing an update through the null-conditional check.
            return DateTimeHelper.IsNullOrEmpty(result?.Updated) || result.Updated < DateTimeHelper.CurrentDate;
        }

        /// <summary>
        /// Refreshes the cache when stale, then answers from SQLite; a failed refresh still returns
        /// whatever is already cached.
        /// </summary>
        public async Task<IEnumerable<Code>> ListCodes(bool current, string codeType)
        {
            var ct = CreateAndGetCodeType(codeType, false);
            if (UpdateRequired(codeType, false))
            {
                try
                    {
                    // The last refresh date is sent so the service can report whether anything
                    // changed since then.
                    await DeltaUpdate(codeType, ct.Updated, ct.Id);
                }
                catch (Exception ex)
                    {
                    Log.Error(ex, "CodeProvider.ListCode: Exception caught in DeltaUpdate");
                }
            }
            return GetCodesForCodeType(current, codeType);
        }

        /// <summary>
        /// Appends to the table's existing Codes list and invokes the callback with the same table.
        /// </summary>
        public async Task ListCode(CodeTable table, Action<CodeTable> callback)
        {
            // If the cache query fails or times out this returns null and AddRange will throw.
            var codes = await ListCodes(table.Current, table.Name);
            table.Codes.AddRange(codes);
            callback?.Invoke(table);
        }

        /// <summary>
        /// Unlike ListCodes, a refresh failure other than those DeltaUpdate catches propagates to
        /// the caller here.
        /// </summary>
        public async Task<Code> GetCode(string codeType, string code)
        {
            var ct = CreateAndGetCodeType(codeType, false);
            if (UpdateRequired(codeType, false))
            {
                await DeltaUpdate(codeType, ct.Updated, ct.Id);
            }

            // Returns null when the value is absent, duplicated, or the mutex times out.
            return GetCodeForCodeType(code, codeType);
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Gets a list of codes for a specified code type.
        /// </summary>
        private IEnumerable<Code> GetCodesForCodeType(bool current, string codeType)
        {
            // Stays null on SQL error or mutex timeout, which callers receive as is.
            IEnumerable<Code> result = null;

            if (_mutex.WaitOne(_timeout))
            {
                try
                    {
                    // Columns are aliased to startTimestamp and endTimestamp so sqlite-net maps
                    // them onto the timestamp setters, which then fill the DateTime properties.
                    var sql = "SELECT c.[id], c.[value], c.longDesc,c.shortDesc, c.StartDate AS startTimestamp, c.EndDate AS endTimestamp FROM ADWTables t, Codes c WHERE c.metadataTable = t.[id] AND t.related = 0 AND t.code = @code";

                    if (current)
                    {
                        // A code is current when it started by today and has not ended before
                        // today; end dates equal to today still count.
                        sql = sql + " AND c.startDate <= @now AND (c.endDate IS NULL OR c.endDate >= @now)";
                    }

                    var command = _connection.CreateCommand(sql);
                    command.Bind("@code", codeType);

                    if (current)
                    {
                        // @now is midnight today in Unix seconds, matching the day-truncated
                        // stored dates.
                        command.Bind("@now", DateTimeHelper.ToUnixTimeInSec(DateTimeHelper.CurrentDate));
                    }

                    result = command.ExecuteQuery<CachedCode>();
                }
                catch (SQLiteException ex)
                {
                    Log.Verbose(ex, "CodeProvider.GetCodesForCodeType: SQLiteException");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }
            return result;
        }

        /// <summary>
        /// Gets a code based on a code type and its value.
        /// </summary>
        private Code GetCodeForCodeType(string code, string codeType)
        {
            Code result = null;

            if (_mutex.WaitOne(_timeout))
            {
                try
                    {
                    var sql = "SELECT c.[id], c.[value], c.longDesc, c.shortDesc, c.StartDate AS startTimestamp, c.EndDate AS endTimestamp FROM ADWTables t, Codes c WHERE c.metadataTable = t.[id] AND t.related = 0 AND t.code = @code AND c.Value = @value";

                    var command = _connection.CreateCommand(sql);
                    command.Bind("@code", codeType);
                    command.Bind("@value", code);

                    var rows = command.ExecuteQuery<CachedCode>();
                    // More than one matching row is treated as not found rather than picking one.
                    if (rows.Count == 1)
                    {
                        result = rows[0];
                    }
                }
                catch (SQLiteException ex)
                {
                    Log.Verbose(ex, "CodeProvider.GetCodeForCodeType: SQLiteException");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }
            return result;
        }

        /// <summary>
        /// Inserts (or deletes first then inserts) the codes supplied against the metadata table.
        /// </summary>
        /// <param name="codeType">
        /// The metadata table name (e.g. js_codetype)
        /// </param>
        /// <param name="updated">
        /// The modified date in local time.
        /// </param>
        /// <param name="id">The id of the metadatatable associated with the codes being processed</param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        private async Task DeltaUpdate(string codeType, DateTime updated, int id)
        {
            // Failures are logged and swallowed, so the timestamp stays old and the next call
            // retries.
            try
            {
                var codes = await GetCodesFromSource(codeType, updated);
                // A null reply from the service means no change; the refresh date is not advanced,
                // so it is asked again next time.
                if (codes == null)
                {
                    // no updates required
                    return;
                }

                // if there are codes.
                if (codes.Any())
                {
                    // Any returned code triggers a full reload of the table rather than applying
                    // just the delta.
                    await UpdateAll(codeType, id);
                }

                // update the codetable with the latest timestamp 
                UpdateCodeType(id);
            }
            catch (WebException ex)
            {
                Log.Error(ex, "CodeProvider.DeltaUpdate: WebException");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "CodeProvider.DeltaUpdate: Exception");
            }
        }

        /// <summary>
        ///     Calls webservice to retrieve updated codes.
        /// </summary>
        private async Task<IEnumerable<CachedCode>> GetCodesFromSource(string codeType, DateTime updated)
        {
            // url ?code=<string>&current=<datetime>
            var url = new Uri($"{AppMetaData.Current.BaseServiceUri}Adw/Code?code={codeType}&current={updated.Date.ToString("u")}");
            // Returns the deserialised list, or whatever the client yields when there is no body.
            var result = await _webServiceClient.GetAsync<List<CachedCode>>(url);
            return result;
        }

        /// <summary>
        /// Deletes all matching codes for the specified metadata table and then updates them all with the 
        /// newly retreived codes based on the updated date.
        /// </summary>
        /// <param name="codeType">
        /// The metadata table.
        /// </param>
        /// <param name="id">The foreign key of the metadatatable in the codes</param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        private async Task UpdateAll(string codeType, int id)
        {
            // Asking from the minimum SQL date fetches the complete table instead of only changes.
            var codes = await GetCodesFromSource(codeType, DateTimeHelper.SQLDateTimeMinValue());

            // void existing codes
            var numDeletes = Delete<CachedCode>(x => x.MetadataTable == id);

            foreach (var code in codes)
            {
                // Rows from the service carry no table link, so each is tied to this CodeType row
                // before saving.
                code.MetadataTable = id;
            }

            // add the updated codes
            var numInserts = SaveAll(codes);

            Log.Verbose($"CodeProvider.UpdateAll: Deleted {numDeletes} rows, inserted {numInserts} rows for MetadataTable Id:{id}");
        }


        /// <summary>
        /// List related codes gets a list of related codes based on the search criteria supplied
        /// </summary>
        /// <param name="searchCode">The subordinate value in the related code if dominant is true or the dominant value in the related code if dominant is false</param>
        /// <param name="dominant">Indicates whether the search code is the subordinate or dominant value in the related code.</param>
        /// <param name="current">Indicates if only the current codes should be returned.</param>
        /// <returns></returns>
        public async Task<IEnumerable<CachedRelatedCode>> ListRelatedCodes(string searchCode, bool dominant, bool current, string codeType)
        {
            // Ensures a CodeType row exists so its Id and Updated can drive the refresh.
            var ct = CreateAndGetCodeType(codeType, true);

            try
            {
                // Refresh errors are logged and ignored so cached related codes are still
                // returned.
                if (UpdateRequired(codeType, true))
                {
                    await RelatedDeltaUpdate(codeType, ct.Updated, ct.Id);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"CodeProvider.ListRelatedCode failed, codeType: {codeType}");
            }

            // Returns an empty list, not null, when the query fails or the mutex times out.
            return GetRelatedCodesForCodeType(searchCode, dominant, current, codeType);
        }

        public async Task ListRelatedCode(RelatedCodeTable table, Action<RelatedCodeTable> callback)
        {
            // Appends results into the table's list and then calls back with the same table.
            var codes = await ListRelatedCodes(table.SearchCode, table.Dominant, table.Current, table.Name);
            table.Codes.AddRange(codes);
            callback?.Invoke(table);
        }

        /// <summary>
        /// Creates a <see cref="Adw.CacheProvider.CodeType"/> if one doesn't already exist.
        /// </summary>
        /// <returns>
        /// The <see cref="CodeType"/>.
        /// </returns>
        protected CodeType CreateAndGetCodeType(string codeType, bool related)
        {
            var result = GetCodeType(codeType, related);
            if (result == null)
            {
                // Seeding with DateTime.MinValue seconds makes the first UpdateRequired call
                // report the table as stale.
                Save(new CodeType { Code = codeType, Related = related, UpdateTimestamp = (int)DateTimeHelper.ToUnixTimeInSec(DateTime.MinValue) });
                // Read back after saving to obtain the generated Id.
                result = GetCodeType(codeType, related);
            }

            return result;
        }

        /// <summary>
        /// Get the codetype matching the code and related values.
        /// </summary>
        /// <param name="codeType">
        /// The code.
        /// </param>
        /// <param name="related">
        /// The related.
        /// </param>
        /// <returns>
        /// The <see cref="CodeType"/>.
        /// </returns>
        protected CodeType GetCodeType(string codeType, bool related)
        {
            var result = Get<CodeType>(x => x.Code == codeType && x.Related == related);
            return result;
        }

        /// <summary>
        /// Updates the <see cref="CodeType.UpdateTimestamp"/>.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        protected void UpdateCodeType(int id)
        {
            var codeType = Get<CodeType>(id);
            if (codeType != null)
            {
                // Stores midnight today, so a second request the same day finds the table up to
                // date.
                codeType.UpdateTimestamp = (int)DateTimeHelper.ToUnixTimeInSec(DateTimeHelper.CurrentDate);
                Save(codeType);
            }
        }

        private IEnumerable<CachedRelatedCode> GetRelatedCodesForCodeType(string searchCode, bool dominant, bool current, string codeType)
        {
            // An empty or null search code returns all related codes of the type without a value
            // filter.
            var searchCodeSpecified = !string.IsNullOrEmpty(searchCode);
            var result = new List<CachedRelatedCode>();
            if (_mutex.WaitOne(_timeout))
            {
                try
                    {
                    var sql = "SELECT rc.[id], rc.domValue, rc.domLongDesc, rc.domShortDesc, rc.subValue, rc.subLongDesc, rc.subShortDesc, rc.startDate AS startTimestamp, rc.endDate AS endTimestamp ";
                    sql += "FROM RelatedCodes rc, ADWTables t WHERE rc.metadataTable = t.[id] AND t.related = 1 AND t.code = @relatedCode";
                    if (searchCodeSpecified)
                    {
                        // Dominant true filters on the dominant value column, false on the
                        // subordinate value column.
                        if (dominant)
                        {
                            sql += " AND rc.domValue = @searchCode";
                        }
                        else
                        {
                            sql += " AND rc.subValue = @searchCode";
                        }
                    }
                    if (current)
                    {
                        // Same day-level validity rule as plain codes: started by today and not
                        // ended before today.
                        sql += " AND rc.startDate <= @now AND (rc.endDate IS NULL OR rc.endDate >= @now)";
                    }

                    var command = _connection.CreateCommand(sql);
                    command.Bind("@relatedCode", codeType);
                    if (searchCodeSpecified)
                    {
                        command.Bind("@searchCode", searchCode);
                    }

                    if (current)
                    {
                        // Cast to int to match the 32-bit timestamps stored in the columns.
                        command.Bind("@now", (int)DateTimeHelper.ToUnixTimeInSec(DateTimeHelper.CurrentDate));
                    }

                    result = command.ExecuteQuery<CachedRelatedCode>();
                }
                catch (SQLiteException ex)
                {
                    Log.Verbose(ex, "CodeProvider.GetRelatedCodesForCodeType: SQLiteException");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }
            return result;
        }

        /// <summary>
        /// Inserts (or deletes first then inserts) the codes supplied against the metadata table.
        /// </summary>
        /// <param name="code">
        /// The metadata table name (e.g. js_codetype)
        /// </param>
        /// <param name="updated">
        /// The modified date in local time.
        /// </param>
        /// <param name="id">The id of the metadatatable associated with the codes being processed</param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        private async Task RelatedDeltaUpdate(string code, DateTime updated, int id)
        {
            // Unlike DeltaUpdate, errors are logged and rethrown, leaving the caller to decide
            // whether to continue.
            try
            {
                var codes = await RelatedGetCodesFromSource(code, updated);
                // Null means nothing changed; the stored refresh date stays as it was.
                if (codes == null)
                {
                    // no updates required
                    return;
                }
                // if there are codes.
                if (codes.Any())
                {
                    // Any change reloads the whole related table.
                    await RelatedUpdate(code, id);
                }

                // update the codetable with the latest timestamp 
                this.UpdateCodeType(id);
            }
            catch (WebException ex)
            {
                Log.Error(ex, "CodeProvider.DeltaUpdate: WebException");
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "CodeProvider.DeltaUpdate: Exception");
                throw;
            }
        }

        /// <summary>
        ///     Calls webservice to retrieve updated codes.
        /// </summary>
        private async Task<IEnumerable<CachedRelatedCode>> RelatedGetCodesFromSource(string code, DateTime updated)
        {
            // url ?code=<string>&current=<datetime>
            var url = new Uri($"{AppMetaData.Current.BaseServiceUri}Adw/RelatedCode?code={code}&dominant=true&current={updated.Date.ToString("u")}");

            // The request always asks with dominant set to true whatever search the caller later
            // performs.
            var result = await _webServiceClient.GetAsync<List<CachedRelatedCode>>(url);

            return result;
        }
        /// <summary>
        /// Replaces every cached related code for this table with the full list from the service.
        /// </summary>
        private async Task RelatedUpdate(string metadataTable, int id)
        {
            // The minimum SQL date asks the service for the whole related table.
            var codes = await RelatedGetCodesFromSource(metadataTable, DateTimeHelper.SQLDateTimeMinValue());

            // void existing codes
            var numDeletes = Delete<CachedRelatedCode>(x => x.MetadataTable == id);

            foreach (var code in codes)
            {
                // Links each downloaded row to its CodeType row, as the service does not supply
                // it.
                code.MetadataTable = id;
            }

            // add the updated codes
            var numInserts = SaveAll(codes);

            Log.Verbose($"CodeProvider.RelatedUpdate: Deleted {numDeletes} rows, inserted {numInserts} rows for MetadataTable Id:{id}");
        }
        #endregion Private Methods
    }
}
