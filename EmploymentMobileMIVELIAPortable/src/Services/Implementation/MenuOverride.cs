/*
 * Chooses the menu type for the current sign-in state and builds the flyout navigation list.
 * FlyoutMenuInitialize puts Home first and appends a MY ACCOUNT header with sign-in or account
 * entries. It then applies the refinement rules, which use the cached Dashboard to mark items
 * hidden, and finally removes every item marked HiddenByDefault. The rules and outside callers
 * find items through the same title lookup helpers, so marking an item hidden or visible only
 * takes effect when the list is next built.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Serilog;
using Employment.Mobile.SystemPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Helpers;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    public class MenuOverride : IMenuOverride
    {
        private ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();
        private IAuthenticationService _authenticationService => ServiceFactory.Resolve<IAuthenticationService>();
        public MenuType GetMenuType()
        {
            // A signed-in user whose profile is not Private gets the authenticated menu, a
            // signed-in Private profile gets the non-authenticated menu type, and a signed-out
            // user gets None.
            if (AuthenticationController.IsAuthenticated)
            {
                if (MiveliaAuthenticationController.JobSeekerProfile != JobSeekerProfileType.Private)
                {
                    return MenuType.MobileAuthenticatedUser;
                }
                else
                {
                    return MenuType.MobileNonAuthenticatedUser;
                }
            }
            else
            {
                return MenuType.None;
            }
        }

        public void ReloadLeftNavMenu()
        {
            _authenticationService.ReloadFlyoutMenuItems();
        }

        public List<LinkItem> RefineLinkItems(List<LinkItem> linkItems)
        {
            Log.Verbose("MenuOverride.RefineLinkItems");
            // The rules change the items in place, so the list returned is the same instance that
            // was passed in.
            MenuOverride_RefineLinkItems(linkItems);

            return linkItems;
        }

        public List<LinkItem> RemoveLinkedItemByTitle(List<LinkItem> linkItems, string title, bool partialMatch = true)
        {
            // Only the first match is removed, so if several items share a title the others stay
            // in the list.
            var linkItemToRemove = FindLinkItemByTitle(linkItems, title, partialMatch);
            if (linkItemToRemove != null)
                linkItems.Remove(linkItemToRemove);

            return linkItems;
        }

        public LinkItem FindLinkItemByTitle(List<LinkItem> linkItems, string title, bool partialMatch = true)
        {
            LinkItem linkItem = null;
            if (partialMatch)
            {
                // Partial matching is a substring test, so "History" would find "Participation
                // History". Every item checked before the match must have a non-null Title.
                linkItem = linkItems.FirstOrDefault(x => x.Title.Contains(title));
            }
            else
            {
                linkItem = linkItems.FirstOrDefault(x => x.Title.IsEqual(title, true));
            }

            return linkItem;
        }
        public void SetVisibilityLinkItem(List<LinkItem> linkItems, string title, bool partialMatch = true, bool itemHidden = false)
        {
            var linkItem = FindLinkItemByTitle(linkItems, title, partialMatch);
            if (linkItem != null)
            {
                // This only sets the flag, and removal happens later in FlyoutMenuInitialize;
                // passing itemHidden false makes a previously hidden item visible again.
                linkItem.HiddenByDefault = itemHidden;
            }
        }

        public List<LinkItem> FlyoutMenuInitialize(List<LinkItem> linkItems)
        {
            // Home is inserted at index 0, ahead of all items passed in.
            linkItems.Insert(0, new LinkItem("Home", Constants.LandingPageLinkItemName));

            // The header and account entries are appended after the passed items, so they always
            // close the menu.
            linkItems.Add(new LinkItem { Title = "MY ACCOUNT", ItemType = ListItemType.Header });
            if (!AuthenticationController.IsAuthenticated)
            {
                linkItems.Add(new LinkItem("Sign In", Constants.LeftNav_SignIn_PageName));
            }
            else
            {
                linkItems.Add(new LinkItem("My Details", "MyDetails"));
                linkItems.Add(new LinkItem("Sign Out", "Logout"));
            }

            // Refinement runs after the account entries are added, so the rules see the complete
            // list, including those entries.
            linkItems = RefineLinkItems(linkItems);

            //Remove linkItem that is Hidden from menu. Items that is hidden can be located and set back to be visible
            int removed = linkItems.RemoveAll(a => a.HiddenByDefault);
            Log.Verbose($"MenuOverride.FlyoutMenuInitialize: Removed { removed } hidden LinkItems");

            return linkItems;
        }

        private void MenuOverride_RefineLinkItems(List<LinkItem> linkItems)
        {
            // The rules depend on the Dashboard in the thirty-day cache. If it is not cached,
            // no item is hidden, so the menu shows everything.
            var cachedDashboard = _cacheProvider.Get<Dashboard>("Dashboard", CacheClassification.CacheThirtyDays);
            if (cachedDashboard != null)
            {
                // The rules apply only to the Private profile; any other profile keeps every item.
                if (MiveliaAuthenticationController.JobSeekerProfile == JobSeekerProfileType.Private)
                {
                    //initially sets the visibility of left nav items depending on rules
                    if (!cachedDashboard.HasAccessToParticipationHistory)
                    {
                        // Each rule uses an exact title match and marks the item hidden; if no
                        // item has that title, nothing changes.
                        SetVisibilityLinkItem(linkItems, "Participation History", false, true);
                    }
                    if (!cachedDashboard.HasAccessToMyProvider)
                    {
                        SetVisibilityLinkItem(linkItems, "My Provider", false, true);
                    }
                    if (!cachedDashboard.IsEligibleForInternships)
                    {
                        SetVisibilityLinkItem(linkItems, "Internships", false, true);
                    }
                    if (!cachedDashboard.IsActivitySearchAvailable)
                    {
                        SetVisibilityLinkItem(linkItems, "Activities", false, true);
                    }
                    if (!cachedDashboard.IsProviderTransferAvailable)
                    {
                        SetVisibilityLinkItem(linkItems, "Transfer Provider", false, true);
                    }
                    // JobAccess is hidden whenever IsDesContract returns false for the cached
                    // contract type.
                    if (!cachedDashboard.ContractType.IsDesContract())
                    {
                        SetVisibilityLinkItem(linkItems, "JobAccess", false, true);
                    }
                }
            }
        }
    }
}
