/*
 * Turns activity models into display text: list rows get their fields set directly, and the detail
 * page is built by filling named placeholders in an HTML template through
 * HtmlHelper.ReplaceTemplateWithValue. Both methods format missing start or end dates as empty
 * strings and present dates as a two-digit day, the full month name and a four-digit year, in the
 * current culture.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Activity;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable.Helpers
{
    public static class ActivityModelExtension
    {
        public static void BindView(this ActivityModel itemData, IActivityListItemView itemView)
        {
            itemView.ActivityName = itemData.Name;
            // String concatenation turns a null Suburb or State into an empty string, so a row
            // missing both shows just " | ".
            itemView.PipeAddress = itemData.Suburb + " | " + itemData.State;
            // A null StartDate or EndDate yields an empty string rather than a placeholder date,
            // so the view must tolerate blank Start or End values.
            itemView.Start = itemData.StartDate.HasValue ? itemData.StartDate.Value.ToString("dd MMMM yyyy") : string.Empty;
            itemView.End = itemData.EndDate.HasValue ? itemData.EndDate.Value.ToString("dd MMMM yyyy") : string.Empty;
        }

        public static string GenerateHtmlContent(this ActivityDetails activityDetails, string html)
        {

            var start = activityDetails.StartDate.HasValue ? activityDetails.StartDate.Value.ToString("dd MMMM yyyy") : string.Empty;
            var end = activityDetails.EndDate.HasValue ? activityDetails.EndDate.Value.ToString("dd MMMM yyyy") : string.Empty;
            // The location here also includes Postcode between the separators, unlike the list row
            // built in BindView.
            var location = $"{activityDetails.Suburb} | {activityDetails.Postcode} | {activityDetails.State}";

            html = HtmlHelper.ReplaceTemplateWithValue(html, "ActivityName", activityDetails.Name, false);
            // Appending string.Empty turns the numeric Id into its text form before substitution.
            html = HtmlHelper.ReplaceTemplateWithValue(html, "ID", activityDetails.Id + string.Empty, false);
            html = HtmlHelper.ReplaceTemplateWithValue(html, "Location", location, false);
            html = HtmlHelper.ReplaceTemplateWithValue(html, "StartDate", start, false);
            html = HtmlHelper.ReplaceTemplateWithValue(html, "EndDate", end, false);
            html = HtmlHelper.ReplaceTemplateWithValue(html, "Description", activityDetails.Description, false);

            // Any TrainingFlag other than exactly "Y" (including null, "N" or lowercase "y")
            // clears TrainingRequirements on the passed object itself, so the caller's
            // ActivityDetails stays changed after this returns.
            if (activityDetails.TrainingFlag != "Y")
                activityDetails.TrainingRequirements = string.Empty;

            html = HtmlHelper.ReplaceTemplateWithValue(html, "TrainingRequirement", activityDetails.TrainingRequirements, false);
            return html;
        }
    }
}
