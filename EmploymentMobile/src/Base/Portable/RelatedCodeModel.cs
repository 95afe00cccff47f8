/*
 * Copies an ADW related code into a settable model. The copy holds the dominant and subordinate
 * values with their long and short descriptions, a start date and an optional end date. The
 * parameterless constructor leaves every field at its default.
 */
using Employment.Mobile.Infrastructure.Adw;
using System;

namespace Employment.Mobile.Base.Portable
{
    public class RelatedCodeModel
    {
        public RelatedCodeModel()
        {        
        }

        /// <summary>
        /// Copies field by field, so the new model does not depend on relatedCode after
        /// construction.
        /// </summary>
        public RelatedCodeModel(RelatedCode relatedCode)
        {
            DominantLongDescription = relatedCode.DominantLongDescription;
            DominantShortDescription = relatedCode.DominantShortDescription;
            DominantValue = relatedCode.DominantValue;
            EndDate = relatedCode.EndDate;
            StartDate = relatedCode.StartDate;
            SubordinateLongDescription = relatedCode.SubordinateLongDescription;
            SubordinateShortDescription = relatedCode.SubordinateShortDescription;
            SubordinateValue = relatedCode.SubordinateValue;
        }

        public string DominantValue { get; set; }

        public string DominantLongDescription { get; set; }

        public string DominantShortDescription { get; set; }

        public string SubordinateValue { get; set; }

        public string SubordinateLongDescription { get; set; }

        public string SubordinateShortDescription { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
