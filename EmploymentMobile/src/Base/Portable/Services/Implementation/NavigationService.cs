using Serilog;
using System;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.CMS;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Helpers;

namespace Employment.Mobile.Base.Portable.Services.Implementation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Both services are resolved once, when the navigation service is constructed.
        /// </summary>
        private readonly ILauncherService _launcherService = ServiceFactory.Resolve<ILauncherService>();
        private readonly ILinkTransformService _linkTransformService = ServiceFactory.Resolve<ILinkTransformService>();

        public void StartView(LinkItem linkItem)
        {
            // Every check below reads the transformed item, not the one passed in.
            linkItem = _linkTransformService.handle(linkItem);

            if (string.IsNullOrEmpty(linkItem.Name))
            {
                _launcherService.DisplayToast(linkItem.Title + " is Under Construction!");
            }
            else if (linkItem.Name.StartsWith("sso://"))
            {
                StartContinuation(Models.Continuation.FromLinkItem(linkItem));
            }
            else if (linkItem.Name.Contains(":"))
            {
                StartExternalView(linkItem);
            }
            else
            {
                StartInternalView(linkItem);
            }
        }

        public void StartExternalView(LinkItem linkItem)
        {
            if (linkItem.Name.StartsWith("http://", StringComparison.Ordinal) ||
                linkItem.Name.StartsWith("https://", StringComparison.Ordinal))
            {
                // Known URL replacements apply only to http and https links.
                _launcherService.LaunchExternal(new Uri(HtmlHelper.PerformKnownUrlReplacements(linkItem.Name)));
            }
            else if (linkItem.Name.StartsWith("cms:", StringComparison.Ordinal))
            {
                var messageService = ServiceFactory.Resolve<IMessageService>();
                messageService.ShowProgress("Loading");
                
                // Drops the four-character "cms:" prefix, so "cms:about" asks for page "about".
                var uniqueKey = linkItem.Name.Substring(4);

                var cmsService = ServiceFactory.Resolve<ICMSService>();
                // Blocks the calling thread until the page loads. The progress indicator is hidden
                // on both branches, and also if the call throws.
                try
                {
                    var publishedPage = AsyncHelpers.RunSync(() =>  cmsService.GetPublishedPage(uniqueKey));

                    if (publishedPage != null)
                    {
                        // The page becomes an internal WebView item whose HTML joins the non-empty
                        // content blocks in order.
                        var lst = new LinkItem(publishedPage.Title, "WebView");
                        foreach (var block in publishedPage.ContentBlocks)
                        {
                            if (!string.IsNullOrEmpty(block.Content))
                                lst.HtmlData += block.Content;
                        }
                        // Progress is hidden before navigating so the indicator does not stay over
                        // the new screen.
                        messageService.HideProgress();
                        StartInternalView(lst);
                    }
                    else
                    {
                        messageService.HideProgress();
                    }
                }
                catch
                {
                    messageService.HideProgress();
                    throw;
                }
            }

            else if (linkItem.Name.Contains("LaunchScheme:"))
            {
                // "LaunchScheme:" is matched anywhere in the name, not only as a prefix.
                _launcherService.LaunchAnotherApp(new Uri(linkItem.Name));
            }
            else
            {
                // Any other name with a colon is treated as a URI; the Uri constructor throws if
                // it cannot be parsed.
                _launcherService.LaunchExternal(new Uri(linkItem.Name));
            }
        }

        private void StartInternalView(LinkItem linkItem)
        {
            var data = new Dictionary<string, string>();

            // Locked items never navigate; they show their Data as the message, or a default text
            // when Data is empty.
            if (linkItem.IsLock)
            {
                string msg = linkItem.Data == null || linkItem.Data.Length == 0 ? "This function is disabled." : linkItem.Data;
                _launcherService.DisplayToast(msg);
            }
            else
            {
                string name = "";
                // Base-library views and WebView are launched by their plain name, while others
                // are resolved to a full name using the item's assembly name.
                if (!linkItem.IsBaseViewLibrary && linkItem.Name != "WebView")
                {
                    name = MenuService.GetLinkFullName(linkItem.Name, linkItem.AssemblyName);
                }
                else
                {
                    name = linkItem.Name;
                }
                Log.Verbose("NavigationService.StartInternalView: linkItem.data=" + linkItem.Data + ", link.Name=" + linkItem.Name);                

                if (!string.IsNullOrEmpty(linkItem.HtmlData))
                {
                    data.Add("HtmlData", linkItem.HtmlData);
                }

                if (!string.IsNullOrEmpty(linkItem.Data))
                {
                    // The raw data always goes under LinkData. When it is a query string, each
                    // pair is also added as its own entry, so parsed keys must not repeat
                    // HtmlData, LinkData or each other, since Add throws on a duplicate.
                    data.Add("LinkData", linkItem.Data);

                    if (HtmlHelper.IsQueryString(linkItem.Data))
                    {
                        var parsed = HtmlHelper.ParseQueryString(linkItem.Data);
                        foreach (var entry in parsed)
                        {
                            data.Add(entry.Key, entry.Value);
                            Log.Verbose("NavigationService.StartInternalView: key=" + entry.Key + ", value=" + entry.Value);

                        }
                    }
                }

                // Screens can rely on LinkData being present, set to null when the item has no
                // data.
                if (!data.ContainsKey("LinkData"))
                {
                    data.Add("LinkData", null);
                }

                _launcherService.LaunchScreen(linkItem.Title, name, data, linkItem.ReuseAndroidScreen);
            }
        }

        /// <summary>
        /// Runs as async void, so every failure is caught here; progress is hidden on each path.
        /// </summary>
        public async void StartContinuation(Continuation continuation)
        {
            var messageService = ServiceFactory.Resolve<IMessageService>();

            var singleSignOnService = ServiceFactory.Resolve<SingleSignOnService>();

            messageService.ShowProgress("Loading");

            try
            {
                var url = await singleSignOnService.GetSingleSignOnRedirectForDestination(continuation.Destination);
                messageService.HideProgress();

                // A null redirect ends quietly with no message.
                if (url == null)
                {
                    return;
                }

                // The redirect URL becomes the name of a new link, which goes through the
                // transforms and routing again.
                StartView(new LinkItem(continuation.Title, url.ToString()));
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to complete SSO");
                messageService.HideProgress();

                _launcherService.DisplayToast("Unable sign in");
            }
        }

        public void GoBack()
        {
            _launcherService.GoBack();
        }
    }
}
