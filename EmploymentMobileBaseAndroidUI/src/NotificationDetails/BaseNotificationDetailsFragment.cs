/*
 * Shows a notification's message and, when the payload names a target, a button that opens it.
 * OnCreate builds the payload dictionary from a JSON extra or, failing that, from every intent
 * extra, and may rebuild its urlToOpen entry. OnCreateView and the click handler then read that
 * dictionary. The target is screenToAction, or urlToOpen when that key is absent, and tapping
 * either the message or the button starts it through a LinkItem. Choosing any options menu item
 * closes the hosting activity.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Employment.Mobile.Base.Portable.Extensions;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.Base.AndroidUI.NotificationDetails
{
    public class BaseNotificationDetailsFragment : BaseFragment
    {
        TextView tvDetails;
        Button btnTapHere;
        /// <summary>
        /// Filled in OnCreate; the fragment lifecycle runs that before OnCreateView, which reads
        /// it.
        /// </summary>
        Dictionary<string, string> payLoad;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var intent = Activity.Intent;
            var jsonLinkData = intent.GetStringExtra(Constants.LinkData);
            if (!string.IsNullOrWhiteSpace(jsonLinkData))
                payLoad = jsonLinkData.FromString<Dictionary<string, string>>();
            else
            {
                payLoad = new Dictionary<string, string>();
                // Fallback: every extra is copied as its string form, and keys whose value is
                // blank are left out.
                foreach (var key in intent.Extras.KeySet())
                {
                    var value = intent.Extras.Get(key).ToString();
                    if (!string.IsNullOrWhiteSpace(value))
                        payLoad.Add(key, value);
                }
            }

            payLoad = ManageUrlToOpen(payLoad);

            // Without this call the fragment's OnCreateOptionsMenu is not invoked and its menu
            // never appears.
            SetHasOptionsMenu(true);
        }

        Dictionary<string, string> ManageUrlToOpen(Dictionary<string, string> dictionary)
        {
            // There's nothing to do
            if (!dictionary.ContainsKey("urlToOpen"))
                return dictionary;

            dictionary.TryGetValue("urlToOpen", out string urlToOpen);

            // There's nothing to do
            if (string.IsNullOrWhiteSpace(urlToOpen))
                return dictionary;
            // The url is not define using query string so there's nothing to do

            if (!ShouldConvertUrlFromJson(dictionary))
                return dictionary;

            // This url contains query string so we need to add more info, if
            // necessary
            var jsonUrlInfo = urlToOpen.FromString<Dictionary<string, string>>();

            // The AbsoluteUrl entry becomes the base and is removed first, so every remaining key,
            // for example id and page, turns into the query string appended straight after it.
            jsonUrlInfo.TryGetValue("AbsoluteUrl", out string url);
            jsonUrlInfo.Remove("AbsoluteUrl");
            var query = HtmlHelper.ConvertDictionaryToQueryString(jsonUrlInfo);
            
            var uri = Android.Net.Uri.Parse(url + query);

            // Removing before adding replaces the entry; Add alone would throw because the key
            // already exists.
            dictionary.Remove("urlToOpen");
            dictionary.Add("urlToOpen", uri.ToString());

            return dictionary;
        }

        bool ShouldConvertUrlFromJson(Dictionary<string, string> dictionary)
        {
            // A missing or unparsable flag leaves convertFromJson false, so the URL is used as it is.
            dictionary.TryGetValue("ConvertUrlValuesFromJson", out string flagText);
            // Text such as true or True, which bool.TryParse reads as true, turns conversion on.
            bool.TryParse(flagText, out bool convertFromJson);
            return convertFromJson;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.notification_Details_Fragment_Menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Home is also passed to the base handler, whose result is ignored; every item, Home
        /// included, then finishes the activity.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            //Let this be
            if (item.ItemId == Android.Resource.Id.Home)
                base.OnOptionsItemSelected(item);

            NavigateToHome();
            return true;
        }

        void NavigateToHome()
        {
            Activity.Finish();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.notification_details, container, false);

            tvDetails = view.FindViewById<TextView>(Resource.Id.tvDetails);
            btnTapHere = view.FindViewById<Button>(Resource.Id.btnTapHere);

            tvDetails.Text = payLoad.ContainsKey("message") ? payLoad["message"] : string.Empty;

            // Both views share one handler, so tapping the message text also opens the target when
            // one exists.
            btnTapHere.Click += tvDetails_Click;
            
            tvDetails.Click += tvDetails_Click;

            var valueScreenToOpen = GetScreenToOpen();

            // The button is hidden when neither screenToAction nor urlToOpen gives a non-blank
            // value.
            btnTapHere.Visibility = string.IsNullOrWhiteSpace(valueScreenToOpen) ? ViewStates.Gone : ViewStates.Visible;

            var buttonText = string.Empty;
            if (payLoad.ContainsKey("buttonText"))
                payLoad.TryGetValue("buttonText", out buttonText);

            // A blank or missing buttonText keeps the label set by the layout.
            if (!string.IsNullOrWhiteSpace(buttonText))
                btnTapHere.Text = buttonText;

            return view;
        }

        void tvDetails_Click(object sender, EventArgs e)
        {
            var valueScreenToOpen = GetScreenToOpen();

            if (string.IsNullOrWhiteSpace(valueScreenToOpen))
                return;
            
            // An explicit screenActionParameters entry is passed as it is; otherwise the whole
            // payload, message included, is turned into a query string.
            string screenActionParameters;
            if (payLoad.ContainsKey("screenActionParameters"))
                payLoad.TryGetValue("screenActionParameters", out screenActionParameters);
            else
            {
                screenActionParameters = HtmlHelper.ConvertDictionaryToQueryString(payLoad);
            }

            var link = new LinkItem
            {
                Name = valueScreenToOpen,
                Data = screenActionParameters
            };

            Activity.StartView(link);
        }

        /// <summary>
        /// screenToAction takes precedence over urlToOpen; with neither key the result is an empty
        /// string.
        /// </summary>
        string GetScreenToOpen()
        {
            var val = string.Empty;
            if (payLoad.ContainsKey("screenToAction"))
                payLoad.TryGetValue("screenToAction", out val);
            else if (payLoad.ContainsKey("urlToOpen"))
                payLoad.TryGetValue("urlToOpen", out val);

            return val;
        }
    }
}
