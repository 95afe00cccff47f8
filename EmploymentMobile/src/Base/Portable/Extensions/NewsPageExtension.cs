/*
 * Turns a CMS page into an HTML string by passing HtmlHelper.PerformReplacements a template
 * holding {Title}, {LiveDate} and {Description} placeholders as Body, a stylesheet link as Head,
 * and the page's values.
 */
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable.Extensions
{
    public static class NewsPageExtension
    {
        public static string GenerateHtmlContent(this CmsPageContent model)
        {
            var html = @"
<h1>{Title}</h1>
<h2 id='LiveDate'>{LiveDate}</h2>
<div id='Description'>{Description}</div>";

            // LiveDate is written with full weekday and month names and a two-digit day, in the
            // current culture.
            return HtmlHelper.PerformReplacements(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Body", html),
                new KeyValuePair<string, string>("Head", "<link href='styles/mobile.css' rel='stylesheet' type='text/css' />"),
                new KeyValuePair<string, string>("Title", model.Title),
                new KeyValuePair<string, string>("LiveDate", model.LiveDate.ToString("dddd, MMMM dd, yyyy")),
                new KeyValuePair<string, string>("Description", model.Html1),
            });
        }
    }
}
