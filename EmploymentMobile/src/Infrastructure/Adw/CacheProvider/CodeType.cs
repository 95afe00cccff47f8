namespace Employment.Mobile.Infrastructure.Adw.CacheProvider
{
    using SQLite;
    using SystemPortable.Helpers;
    using System;

    /// <summary>
    /// One row per cached code type; Related separates plain and related tables with the same code,
    /// and updated records the last refresh.
    /// </summary>
    [Table("ADWTables")]
    public class CodeType
    {
        #region Fields
        private int m_updateTimestamp;
        #endregion Fields


        #region Properties

        /// <summary>
        /// The id (mapped as primary key).
        /// </summary>
        [PrimaryKey,AutoIncrement,Column("id")]
        public int Id { get; set; }

        /// <summary>
        /// The code. Corresponds to the <see cref="Code"/> class.
        /// </summary>
        [Column("code")]
        public string Code { get; set; }

        /// <summary>
        /// Indicates whether this <see cref="CodeType"/> is a related code type.
        /// </summary>
        [Column("related")]
        public bool Related { get; set; }

        /// <summary>
        /// The mapped update date stored as as unix timestamp.
        /// </summary>
        [Column("updated")]
        public int UpdateTimestamp
        {
            get { return this.m_updateTimestamp; }
            // Keeps Updated in step with the stored seconds; Updated has no public setter, so this
            // is the only way to change it.
            set
                {
                this.m_updateTimestamp = value;
                this.Updated = DateTimeHelper.FromUnixTimeInSec(this.m_updateTimestamp); 
            }
        }

        /// <summary>
        /// The date the data was retreived from the web service.
        /// </summary>
        [Ignore]
        public DateTime Updated { get; private set; }
        #endregion Properties
    }
}
