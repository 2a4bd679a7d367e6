/*
 * Reads and trims the navigation stack under Application.Current.MainPage by comparing page type
 * names. A ViewModel type maps to a page name by deleting every "ViewModel" in its type name, so
 * LoginViewModel gives Login, and matches ignore namespaces. Every removal goes through
 * RemovePageFromNavigationPage, which has Prism's PageUtilities destroy the page before it leaves
 * the stack. Checks for the current and previous page also rely on PageUtilities.
 */
using System;
using System.Linq;
using Prism.Common;
using BelriTro.Models;
using BelriTro.Services;
using BelriTro.ViewModels;
using Xamarin.Forms;

namespace BelriTro.Helpers
{
    public static class INavigationUtils
    {
        /// <summary>
        /// ViewModelの型名文字列からページ名を返します
        /// </summary>
        /// <param name="viewModelType"></param>
        /// <returns></returns>
        public static string GetPageNameFromViewModelType(Type viewModelType)
            => GetPageNameFromViewModelName(viewModelType.Name);

        /// <summary>
        /// ViewModel文字列を削除しページ名を返します
        /// </summary>
        /// <param name="viewModelName"></param>
        /// <returns></returns>
        public static string GetPageNameFromViewModelName(string viewModelName)
            => viewModelName.Replace("ViewModel", "");

        /// <summary>
        /// スタック上の最後のページ名を取得します
        /// </summary>
        /// <returns></returns>
        public static string GetLastPageName()
            => Application.Current.MainPage?.Navigation?.NavigationStack?.LastOrDefault()?.GetType().Name;

        /// <summary>
        /// １つ以外のページを全て削除
        /// </summary>
        public static void RemoveAllPageExcludeLast() => RemoveAllPageExcludeTarget(GetLastPageName());

        /// <summary>
        /// 指定以外のページを全て削除
        /// </summary>
        /// <param name="pageTypeName"></param>
        private static void RemoveAllPageExcludeTarget(string pageTypeName)
        {
            var count = Application.Current.MainPage?.Navigation?.NavigationStack?.Count;
            // A null or empty name, a missing MainPage or navigation, or an empty stack leaves the
            // stack untouched.
            if (string.IsNullOrEmpty(pageTypeName) || count == null || count <= 0) return;
            // Walking from the top down keeps the indexes still to be visited valid, because
            // removing entry i only shifts the entries above it, and those were already visited.
            for (var i = count.Value - 1; i >= 0; i--)
            {
                var page = Application.Current.MainPage.Navigation.NavigationStack[i];
                // Every page whose type name differs is removed, so all pages of the named type
                // stay, not just one.
                if (page.GetType().Name != pageTypeName) RemovePageFromNavigationPage(page);
            }
        }

        /// <summary>
        /// 指定ページのみ削除
        /// </summary>
        /// <param name="pageTypeName"></param>
        public static void RemoveTargetPage(string pageTypeName)
        {
            var navigationStack = Application.Current.MainPage?.Navigation?.NavigationStack;
            if (string.IsNullOrEmpty(pageTypeName) || navigationStack == null || navigationStack.Count <= 0) return;
            // Only the topmost page with that type name is removed, and lower duplicates remain.
            var page = navigationStack.LastOrDefault(x => x.GetType().Name == pageTypeName);
            if (page != null) RemovePageFromNavigationPage(page);
        }

        /// <summary>
        /// NavigationPageから指定のページを削除し、
        /// そのページに関わるViewModelを破棄します
        /// </summary>
        /// <param name="page"></param>
        private static void RemovePageFromNavigationPage(Page page)
        {
            //言語切り替えなど、アプリを再起動しない場合、全遷移ページを削除することがあり、
            //そのページで保持しているViewModel（リソースも含む）は破棄する必要がある
            //なので、不必要なページを削除する際は、可能な限りここを使用して削除してください。
            PageUtilities.DestroyPage(page);
            Application.Current.MainPage.Navigation.RemovePage(page);
        }

        /// <summary>
        /// 指定ViewModel以外のページを全て削除
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        public static void RemoveAllPageExcludeTargetViewModel<TViewModel>() where TViewModel : ViewModelBase =>
            RemoveAllPageExcludeTarget(GetPageNameFromViewModelType(typeof(TViewModel)));

        /// <summary>
        /// 対象の ViewModel を持つページが現れるまで、
        /// 最後のページから順にページを削除します。
        /// </summary>
        /// <param name="leaveCurrentPage">現在のページ（最後のページ）を残す場合は true</param>
        /// <param name="leavePageCount">最低限残しておくページ数 0 以上</param>
        public static void RemovePagesUntilPreviousTargetViewModel<TViewModel>(
            bool leaveCurrentPage = true, int leavePageCount = 0
        )
            where TViewModel : ViewModelBase
        {
            var pageName = GetPageNameFromViewModelType(typeof(TViewModel));

            var count = Application.Current.MainPage?.Navigation?.NavigationStack?.Count;

            if (string.IsNullOrEmpty(pageName) || count == null || count <= 0) return;
            // The loop starts one below the top when the current page is kept, and it never goes
            // below leavePageCount, so the bottom leavePageCount pages are never removed.
            for (
                var i = leaveCurrentPage ? count.Value - 2 : count.Value - 1;
                leavePageCount <= i;
                i--
            )
            {
                // The stop test looks leavePageCount entries below the candidate. Take stack A, B,
                // C, D with target B, leaveCurrentPage true and leavePageCount 0: at i = 2 it
                // checks C and removes it, giving A, B, D, and at i = 1 it checks B and stops.
                // With leavePageCount 1, the first check already lands on B and nothing is
                // removed.
                var back = Application.Current.MainPage.Navigation.NavigationStack[i - leavePageCount];
                if (back?.GetType().Name == pageName) break;

                // Removing entry i shifts only the entries above it, so the lower indexes the loop
                // still reads stay valid.
                RemovePageFromNavigationPage(Application.Current.MainPage.Navigation.NavigationStack[i]);
            }
        }

        /// <summary>
        /// 指定ViewModelと一致するページのみ削除
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        public static void RemoveTargetViewModelPage<TViewModel>() where TViewModel : ViewModelBase =>
            RemoveTargetPage(GetPageNameFromViewModelType(typeof(TViewModel)));

        /// <summary>
        /// 指定ViewModelのページが遷移スタックに存在するかを調べます
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        /// <returns></returns>
        public static bool ContaintsNavigationPageViewModel<TViewModel>() where TViewModel : ViewModelBase
        {
            var pageName = GetPageNameFromViewModelType(typeof(TViewModel));
            var count = Application.Current.MainPage?.Navigation?.NavigationStack?.Count;

            // Returns false for an empty name, missing navigation or an empty stack.
            if (string.IsNullOrEmpty(pageName) || count == null || count <= 0) return false;
            // Scans from the top and returns true at the first page whose type name matches.
            for (var i = count.Value - 1; i >= 0; i--)
            {
                if (Application.Current.MainPage.Navigation.NavigationStack[i].GetType().Name == pageName) return true;
            }

            return false;
        }

        /// <summary>
        /// 指定ViewModelのページが最後に使用したページか
        /// </summary>
        public static bool IsPreviousPageViewModel<TViewModel>() where TViewModel : ViewModelBase
        {
            // PageUtilities finds the page below the current one. If there is none, the
            // null-conditional chain leaves lastPageName null.
            var lastPageName = PageUtilities.GetPreviousPage(
                        PageUtilities.GetCurrentPage(Application.Current.MainPage)
                        , Application.Current.MainPage?.Navigation?.NavigationStack
                    )?.GetType()?.Name;

            var viewModelPageName = GetPageNameFromViewModelType(typeof(TViewModel));

            // A null name means there is no previous page, which counts as no match.
            return lastPageName != null && lastPageName.Equals(viewModelPageName);
        }

        /// <summary>
        /// 指定ViewModelのページが現在表示中のページか
        /// </summary>
        public static bool IsCurrentPageViewModel<TViewModel>() where TViewModel : ViewModelBase
        {
            var currentPageName = GetCurrentPageName();

            var viewModelPageName = GetPageNameFromViewModelType(typeof(TViewModel));

            // Gives false when no current page can be found.
            return currentPageName != null && currentPageName.Equals(viewModelPageName);
        }

        /// <summary>
        /// 現在表示中ページ名を取得
        /// </summary>
        public static string GetCurrentPageName()
            => PageUtilities.GetCurrentPage(Application.Current.MainPage)?.GetType()?.Name;
    }
}
