namespace Employment.Mobile.Infrastructure.Adw
{
    using SystemPortable.Helpers;
    using System;

    /// <summary>
    /// A pairing of a dominant code with a subordinate code, each with its own descriptions, valid
    /// over a date range.
    /// </summary>
    public class RelatedCode
    {
        #region Constructors

        /// <summary>
        /// Defaults StartDate to midnight today, matching Code, so an unset start never lies in the
        /// future by a time of day.
        /// </summary>
        internal RelatedCode()
        {
            var dt = DateTimeHelper.CurrentDateTime;
            this.StartDate = new DateTime(dt.Year, dt.Month, dt.Day);
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// The dominant value.
        /// </summary>
        public virtual string DominantValue { get; set; }

        /// <summary>
        /// The dominant long description.
        /// </summary>
        public virtual string DominantLongDescription { get; set; }

        /// <summary>
        /// The dominant short description.
        /// </summary>
        public virtual string DominantShortDescription { get; set; }

        /// <summary>
        /// The subordinate value.
        /// </summary>
        public virtual string SubordinateValue { get; set; }

        /// <summary>
        /// The subordinate long description.
        /// </summary>
        public virtual string SubordinateLongDescription { get; set; }

        /// <summary>
        /// The subordinate short description.
        /// </summary>
        public virtual string SubordinateShortDescription { get; set; }

        /// <summary>
        /// The start date of a related code.
        /// </summary>
        public virtual DateTime StartDate { get; set; }

        /// <summary>
        /// The end date of a related code.
        /// </summary>
        public virtual DateTime? EndDate { get; set; }

        #endregion Properties
    }
}
