/*
 * Maps one row of the SQLite RelatedCodes table and one item of the web service's JSON to a
 * RelatedCode, which pairs a dominant and a subordinate code with their descriptions. SQLite
 * stores the dates as integer seconds through StartTimestamp and EndTimestamp, while the DateTime
 * StartDate and EndDate are ignored by SQLite and named in JSON. Each setter updates its partner
 * form. Two flags stop the partner from writing back: a setter raises one at its start and clears
 * it at its end.
 */
namespace Employment.Mobile.Infrastructure.Adw.CacheProvider
{
    using Newtonsoft.Json;
    using SQLite;
    using SystemPortable.Helpers;
    using System;

    [Table("RelatedCodes")]
    public class CachedRelatedCode : RelatedCode
    {
        #region Fields
        private int m_startTimestamp;
        private int? m_endTimestamp;
        /// <summary>
        /// Raised by the StartDate and EndDate setters while they run; the timestamp setters then
        /// skip calling back into the dates.
        /// </summary>
        private bool m_settingDate;
        /// <summary>
        /// Raised by the timestamp setters while they run; the date setters then leave the stored
        /// integer as it is.
        /// </summary>
        private bool m_settingTimestamp;
        #endregion Fields

        #region Properties
        /// <summary>
        /// The id (mapped as primary key).
        /// </summary>
        [PrimaryKey,AutoIncrement,Column("id")]
        public int Id { get; set; }

        /// <summary>
        /// The metadata table. This is the foreign key map to the <see cref="CodeType.Id"/>.
        /// </summary>
        [Indexed,Column("metadataTable")]
        public int MetadataTable { get; set; }

        /// <summary>
        /// See <see cref="RelatedCode.DominantValue"/>.
        /// </summary>
        [Column("domValue"), JsonProperty("DomValue")]
        public override string DominantValue { get; set; }

        /// <summary>
        /// See <see cref="RelatedCode.DominantLongDescription"/>.
        /// </summary>
        [Column("domLongDesc"),JsonProperty("DomLongDesc")]
        public override string DominantLongDescription { get; set; }

        /// <summary>
        /// See <see cref="RelatedCode.DominantShortDescription"/>.
        /// </summary>
        [Column("domShortDesc"), JsonProperty("DomShortDesc")]
        public override string DominantShortDescription { get; set; }

        /// <summary>
        /// See <see cref="RelatedCode.SubordinateValue"/>.
        /// </summary>
        [Column("subValue"), JsonProperty("SubValue")]
        public override string SubordinateValue { get; set; }

        /// <summary>
        /// See <see cref="RelatedCode.SubordinateLongDescription"/>.
        /// </summary>
        [Column("subLongDesc"), JsonProperty("subLongDesc")]
        public override string SubordinateLongDescription { get; set; }

        /// <summary>
        /// See <see cref="RelatedCode.SubordinateShortDescription"/>.
        /// </summary>
        [Column("subShortDesc"), JsonProperty("subShortDesc")]
        public override string SubordinateShortDescription { get; set; }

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
                // Trace: SQLite sets 100, the field becomes 100 and StartDate is rebuilt from it.
                // That setter sees m_settingTimestamp and skips its own conversion, so one round
                // ends the update.
                if (!this.m_settingDate)
                    {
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
                    // A null column clears EndDate; otherwise the seconds are converted.
                    this.EndDate = this.m_endTimestamp.HasValue ? DateTimeHelper.FromUnixTimeInSec(this.m_endTimestamp.Value) : (DateTime?)null;
                }
                this.m_settingTimestamp = false;
            }
        }

        /// <summary>
        /// See <see cref="Code.StartDate"/>.
        /// </summary>
        [JsonProperty("StartDate"), Ignore]
        public override DateTime StartDate
        {
            get
            {
                return base.StartDate;
            }
            set
                {
                this.m_settingDate = true;
                // The base setter runs first so the conversion below reads the new value through
                // the getter.
                base.StartDate = value;
                if (!this.m_settingTimestamp)
                    {
                    // Reached when the date comes from JSON or from RelatedCode's constructor,
                    // which sets today's date through this override, so a new instance has a
                    // matching timestamp rather than zero.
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
                    // A null EndDate stores a null timestamp instead of converting.
                    this.m_endTimestamp = base.EndDate.HasValue ? (int)DateTimeHelper.ToUnixTimeInSec(base.EndDate.Value) : (int?)null;
                }
                this.m_settingDate = false;
            }
        }
        #endregion Properties
    }
}
