/*
 * Shows a web view Forms page whose content comes from the "LinkData" extra, or from the "html"
 * extra when there is no link data. LoadMenuData picks how to read that text: as JSON holding
 * HtmlContent, as raw HTML, as a known file name, or else as a source address. The HTML paths put
 * the content into an HtmlWebViewSource; the other paths set the view model's Source.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Newtonsoft.Json;
using Serilog;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class XamarinWebPageActivity : XFBaseActivity
    {
        /// <summary>
        /// Resolved when the activity object is built, before OnCreate.
        /// </summary>
        FileService _fileService = ServiceFactory.Resolve<FileService>();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Page is a WebPage, so the casts in LoadMenuData rely on it being set before
            // base.OnCreate calls that method.
            Page = new WebPage();
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Called from XFBaseActivity.OnCreate with the "LinkData" extra.
        /// </summary>
        public override void LoadMenuData(string data)
        {
            var htmlViewFilePath = Intent.GetStringExtra("html");
            // Link data takes priority; the "html" extra is used only when the link data is null
            // or empty.
            if (string.IsNullOrEmpty(data) && !string.IsNullOrEmpty(htmlViewFilePath))
            {
                data = htmlViewFilePath;
            }

            if (!string.IsNullOrEmpty(data))
            {
                // JSON is tried first, so JSON that also contains HTML tags is still read as
                // HtmlContent.
                if (Utilities.IsJson(data))
                {
                    var htmlContent = JsonConvert.DeserializeObject<HtmlContent>(data);
                    if (htmlContent != null)
                    {
                        // An empty Title in the JSON keeps the page title. Encoded content is
                        // HTML-decoded first, then known URLs are replaced, and then the device
                        // viewport is injected.
                        if (!string.IsNullOrEmpty(htmlContent.Title))
                        {
                            Title = htmlContent.Title;
                        }

                        (Page as WebPage).VM.HtmlWebViewSource = new Xamarin.Forms.HtmlWebViewSource
                        {
                            Html = HtmlHelper.InjectDeviceViewPort(HtmlHelper.PerformKnownUrlReplacements(
                                htmlContent.HtmlContentIsEncoded
                                    ? System.Net.WebUtility.HtmlDecode(htmlContent.Content)
                                    : htmlContent.Content))
                        };
                    }
                    else
                    {
                        // JSON that deserialises to null leaves the web view without content.
                        Log.Verbose("XamarinWebPageActivity.LoadMenuData: JsonObj failed to parse to HtmlContent");
                    }
                }
                else if (HtmlHelper.ContainsHtmlTags(data))
                {
                    (Page as WebPage).VM.HtmlWebViewSource = new Xamarin.Forms.HtmlWebViewSource
                    {
                        Html = HtmlHelper.InjectDeviceViewPort(HtmlHelper.PerformKnownUrlReplacements(data))
                    };
                }
                else if (_fileService.ContainsFileName(data))
                {
                    // web view can not have source set in xaml
                    (Page as WebPage).VM.Source = _fileService.GetFullFilePath(data);
                }
                else
                {
                    // web view can not have source set in xaml
                    (Page as WebPage).VM.Source = data;
                }
            }
            else
            {
                // The method logs and leaves the page empty when neither extra holds anything.
                Log.Verbose("XamarinWebPageActivity.OnCreate: No Url or Html data to render");
            }
        }
    }
}
