/*
 * A contract for building menus: the menu type, refining, finding, removing and hiding link items
 * by title, flyout setup, and reloading the left nav.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Models.Forms;

namespace Employment.Mobile.Base.Portable.Services.Interface
{
    public interface IMenuOverride
    {
        MenuType GetMenuType();

        List<LinkItem> RefineLinkItems(List<LinkItem> linkItems);

        void ReloadLeftNavMenu();

        /// <summary>
        /// partialMatch defaults to true in all three title-based methods, so a caller must pass
        /// false for an exact title match.
        /// </summary>
        LinkItem FindLinkItemByTitle(List<LinkItem> linkItems, string title, bool partialMatch = true);

        List<LinkItem> RemoveLinkedItemByTitle(List<LinkItem> linkItems, string title, bool partialMatch = true);

        void SetVisibilityLinkItem(List<LinkItem> linkItems, string title, bool partialMatch = true, bool itemHidden = false);

        List<LinkItem> FlyoutMenuInitialize(List<LinkItem> linkItems);
    }
}
