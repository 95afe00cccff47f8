namespace Employment.Mobile.Infrastructure.Adw
{
    using SystemPortable.Helpers;
    using System;
    /// <summary>
    /// A single reference code value with its descriptions and validity window.
    /// </summary>
    public class Code
    {
        #region Constructors
        /// <summary>
        /// Defaults StartDate to midnight of the current day, so a new code counts as valid from
        /// today unless overwritten.
        /// </summary>
        public Code()
        {
            var dt = DateTimeHelper.CurrentDateTime;
            // Time of day is dropped so date comparisons against day boundaries behave
            // consistently.
            this.StartDate = new DateTime(dt.Year, dt.Month, dt.Day);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Represents the value of select values that are associated with a specific metadata table.
        /// </summary>
        public virtual string Value { get; set; }

        /// <summary>
        /// The long description.
        /// </summary>
        public virtual string LongDescription { get; set; }

        /// <summary>
        /// The short description.
        /// </summary>
        public virtual string ShortDescription { get; set; }

        /// <summary>
        /// The start date.
        /// </summary>
        public virtual DateTime StartDate { get; set; }

        /// <summary>
        /// The end date.
        /// </summary>
        public virtual DateTime? EndDate { get; set; }
        #endregion Properties

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public override string ToString()
        {
            return this.LongDescription;
        }
    }
}
