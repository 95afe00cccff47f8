/*
 * Configures an industry and occupation selector: which fields are required, layout and label
 * styling, placeholders, and the default codes and title. Several of these settings are public
 * fields rather than properties.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public class OccupationSelector
    {
        /// <summary>
        /// Both required-field flags default to false.
        /// </summary>
        public bool MarkIndustryFieldAsRequired = false;
        public bool MarkOccupationFieldAsRequired = false;

        public bool DisplayInstructions { get; set; } 
        public bool DisableAutoComplete { get; set; } 

        public string LabelColor { get; set; } = "#555555";

        public double LabelTextSize { get; set; } = 12;

        /// <summary>
        /// Defaults to the vertical layout; LabelWidth and PickerWidth both start at 140.
        /// </summary>
        public bool DisplayFieldsInVerticalConfiguration = true;

        public double LabelWidth = 140;

        public double PickerWidth = 140;

        /// <summary>
        /// The placeholder texts and the default code and title fields start as empty strings, not
        /// null.
        /// </summary>
        public string IndustryPickerPlaceholderText = string.Empty;

        public string OccupationPickerPlaceholderText = string.Empty;

        public string IndustryDefaultCode = string.Empty;

        public string OccupationDefaultCode = string.Empty;

        public string OccupationDefaultTitle = string.Empty;
    }
}
