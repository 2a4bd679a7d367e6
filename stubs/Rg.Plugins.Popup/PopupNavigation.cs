// Stands in for Rg.Plugins.Popup's PopupNavigation: the stack of open popups. The phone's text
// screen reads PopupStack to show the top popup.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>
        /// The open popups, the top one last.
        /// </summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        /// <summary>
        /// Popups are pushed and removed from worker threads too, so the stack is locked.
        /// </summary>
        private class PopupNavigationImpl : IPopupNavigation
        {
            private readonly List<PopupPage> _stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack
            {
                get
                {
                    lock (_stack) return _stack.ToList();
                }
            }

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                lock (_stack) _stack.Add(page);
                return Task.CompletedTask;
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                lock (_stack) _stack.Remove(page);
                return Task.CompletedTask;
            }
        }
    }
}
