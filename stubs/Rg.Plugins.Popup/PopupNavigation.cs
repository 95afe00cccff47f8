// Stands in for Rg.Plugins.Popup's PopupNavigation: keeps the stack of open popups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public sealed class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> _stack = new List<PopupPage>();

        /// <summary>Open popups, the top-most last.</summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_stack) return _stack.ToList(); }
        }

        /// <summary>
        /// Unlike the library, which has its platform layer add the popup over the app's window,
        /// this stub only records the page, parents it, raises Appearing and runs its animation, so
        /// nothing is drawn.
        /// </summary>
        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            lock (_stack)
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("The popup is already open.");
                _stack.Add(page);
            }
            // Parented to the application so resources and styles resolve as on a page.
            if (page.Parent == null && Application.Current != null)
                page.Parent = Application.Current;
            page.SendAppearing();
            if (animate && page.Animation != null)
                await page.Animation.Appearing(page.Content, page);
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage top;
            lock (_stack)
                top = _stack.LastOrDefault();
            if (top == null)
                throw new InvalidOperationException("No popup is open.");
            return RemovePageAsync(top, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            foreach (var page in PopupStack.Reverse())
                await RemovePageAsync(page, animate);
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (_stack)
            {
                if (!_stack.Remove(page))
                    throw new InvalidOperationException("The popup is not open.");
            }
            if (animate && page.Animation != null)
                await page.Animation.Disappearing(page.Content, page);
            page.SendDisappearing();
            if (page.Parent == Application.Current)
                page.Parent = null;
        }
    }
}
