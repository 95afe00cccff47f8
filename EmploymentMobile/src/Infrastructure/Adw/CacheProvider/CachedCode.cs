/*
 * Maps one row of the SQLite Codes table and one item of the web service's JSON to a Code, keeping
 * two forms of each date in step. SQLite reads and writes the integer startDate and endDate
 * columns through StartTimestamp and EndTimestamp, while the DateTime StartDate and EndDate are
 * ignored by SQLite and named in JSON. Setting either form updates the other, and two guard flags
 * stop each setter from calling back into its partner.
 */
namespace Employment.Mobile.Infrastructure.Adw.CacheProvider
{
    using Newtonsoft.Json;
    using SQLite;
    using SystemPortable.Helpers;
    using System;

    [Table("Codes")]
    public class CachedCode : Code
    {
        #region Fields
        private int m_startTimestamp;
        private int? m_endTimestamp;
        /// <summary>
        /// True only while a date setter runs; the timestamp setters check it so they don't call
        /// back into the date setter that is already updating them.
        /// </summary>
        private bool m_settingDate;
        /// <summary>
        /// True only while a timestamp setter runs; the date setters check it and skip recomputing
        /// the field the timestamp setter just stored.
        /// </summary>
        private bool m_settingTimestamp;
        #endregion Fields


        #region Properties
        /// <summary>
        /// The id (mapped as primary key).
        /// </summary>
        [PrimaryKey, AutoIncrement,Column("id")]
        public int Id { get; set; }

        /// <summary>
        /// The metadata table. This is the foreign key map to the <see cref="CodeType.Id"/>.
        /// </summary>
        [Indexed,Column("metadataTable")]
        public int MetadataTable { get; set; }

        /// <summary>
        /// See <see cref="Code.Value"/>.
        /// </summary>
        [Column("value"),JsonProperty("Value")]
        public override string Value { get; set; }

        /// <summary>
        /// See <see cref="Code.LongDescription"/>.
        /// </summary>
        [Column("longDesc"),JsonProperty("LongDesc")]
        public override string LongDescription { get; set; }

        /// <summary>
        /// See <see cref="Code.ShortDescription"/>.
        /// </summary>
        [Column("shortDesc"),JsonProperty("ShortDesc")]
        public override string ShortDescription { get; set; }

        /// <summary>
        /// The mapped start date stored as as unix timestamp.
        /// </summary>
        [Column("startDate")]
        public int StartTimestamp
        {
            get { return this.m_startTimestamp; }
            set
                {
                this.m_settingTimestamp = true;
                this.m_startTimestamp = value;
                if (!this.m_settingDate)
                    {
                    // For example, SQLite setting 100 stores 100, then StartDate is rebuilt with
                    // FromUnixTimeInSec(100); that setter sees m_settingTimestamp and keeps 100
                    // rather than converting back.
                    this.StartDate = DateTimeHelper.FromUnixTimeInSec(this.m_startTimestamp); 
                }
                this.m_settingTimestamp = false;
            }
        }

        /// <summary>
        /// The mapped end date stored as as unix timestamp.
        /// </summary>
        [Column("endDate")]
        public int? EndTimestamp
        {
            get { return this.m_endTimestamp; }
            set
                {
                this.m_settingTimestamp = true;
                this.m_endTimestamp = value;
                if (!this.m_settingDate)
                    {
                    // A null column gives a null EndDate.
                    this.EndDate = this.m_endTimestamp.HasValue ? DateTimeHelper.FromUnixTimeInSec(this.m_endTimestamp.Value) : (DateTime?)null;
                }
                this.m_settingTimestamp = false;
            }
        }

        /// <summary>
        /// See <see cref="Code.StartDate"/>.
        /// </summary>
        [JsonProperty("StartDate"),Ignore]
        public override DateTime StartDate
        {
            get
            {
                return base.StartDate;
            }
            set
                {
                this.m_settingDate = true;
                base.StartDate = value;
                if (!this.m_settingTimestamp)
                    {
                    // Also runs from Code's constructor, which sets today's date through this
                    // override, so a new instance starts with today's timestamp rather than zero.
                    this.m_startTimestamp = (int)DateTimeHelper.ToUnixTimeInSec(this.StartDate);
                }
                this.m_settingDate = false;
            }
        }

        /// <summary>
        /// See <see cref="Code.EndDate"/>.
        /// </summary>
        [JsonProperty("EndDate"), Ignore]
        public override DateTime? EndDate
        {
            get
            {
                return base.EndDate;
            }
            set
                {
                this.m_settingDate = true;
                base.EndDate = value;
                if (!this.m_settingTimestamp)
                    {
                    // A null EndDate clears the timestamp to null instead of converting.
                    this.m_endTimestamp = base.EndDate.HasValue ? (int)DateTimeHelper.ToUnixTimeInSec(base.EndDate.Value) : (int?)null;
                }
                this.m_settingDate = false;
            }
        }
        #endregion Properties
    }
}
