// Stands in for Prism.Forms' PageUtilities: finding the current and the previous page, and the
// lifecycle calls on a page and its view model (OnNavigatedFrom, OnNavigatedTo, Destroy).
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        /// <summary>
        /// The page on screen: inside a NavigationPage, its current page.
        /// </summary>
        public static Page GetCurrentPage(Page mainPage)
            => mainPage is NavigationPage navigationPage && navigationPage.CurrentPage != null
                ? GetCurrentPage(navigationPage.CurrentPage) : mainPage;

        /// <summary>
        /// The page under currentPage in the stack (under the top page when currentPage is not in it).
        /// </summary>
        public static Page GetPreviousPage(Page currentPage, IReadOnlyList<Page> navStack)
        {
            var index = navStack.ToList().IndexOf(currentPage);
            index = index < 0 ? navStack.Count - 1 : index;
            return index > 0 ? navStack[index - 1] : null;
        }

        /// <summary>
        /// Destroys the pages a NavigationPage holds, calls Destroy on the page and its view model,
        /// and lets go of the view model.
        /// </summary>
        public static void DestroyPage(Page page)
        {
            if (page is NavigationPage navigationPage)
            {
                navigationPage.Navigation.NavigationStack.Reverse().ToList().ForEach(DestroyPage);
            }
            Invoke<IDestructible>(page, d => d.Destroy());
            page.Behaviors.Clear();
            page.BindingContext = null;
        }

        internal static void OnNavigatedFrom(Page page, INavigationParameters parameters)
            => Invoke<INavigationAware>(page, a => a.OnNavigatedFrom(parameters));

        internal static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            Invoke<INavigationAware>(page, a => a.OnNavigatedTo(parameters));
            if (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
            {
                OnNavigatedTo(navigationPage.CurrentPage, parameters);
            }
        }

        private static void Invoke<T>(Page page, Action<T> action) where T : class
        {
            if (page is T view)
            {
                action(view);
            }
            if (page.BindingContext is T viewModel && !ReferenceEquals(viewModel, page))
            {
                action(viewModel);
            }
        }
    }
}
