// Stands in for Prism.Forms' page navigation service: navigation by page name on Xamarin.Forms'
// own NavigationPage, with the lifecycle calls (OnNavigatedFrom, OnNavigatedTo, Destroy) that the
// view models rely on, also when the person goes back with the system back button.
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null);

        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);

        /// <summary>
        /// name: a page name, a path of page names such as "NavigationPage/XPage", or an absolute
        /// path ("app:///NavigationPage/XPage") that replaces the application's main page.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
    }

    public class PageNavigationService : INavigationService
    {
        /// <summary>
        /// Set while this service pops pages, so that a NavigationPage's Popped event is taken as
        /// the system back button only when it is not.
        /// </summary>
        private static bool _popping;

        private readonly Container _container;

        public PageNavigationService(IContainerProvider container)
        {
            _container = (Container)container;
        }

        /// <summary>
        /// The page this service navigates from; null for the application's own service.
        /// </summary>
        internal Page Page { get; set; }

        private Page CurrentPage => Page ?? Application.Current.MainPage;

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
            => Run(async () =>
            {
                parameters = parameters ?? new NavigationParameters();
                var absolute = name.StartsWith("app:") || name.StartsWith("/") || CurrentPage == null;
                var names = name.Replace("app://", "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (absolute)
                {
                    var oldPage = Application.Current.MainPage;
                    var root = CreatePage(names[0]);
                    foreach (var next in names.Skip(1))
                    {
                        await root.Navigation.PushAsync(CreatePage(next), false);
                    }
                    Application.Current.MainPage = root;
                    PageUtilities.OnNavigatedTo(root, parameters);
                    if (oldPage != null)
                    {
                        PageUtilities.DestroyPage(oldPage);
                    }
                    return;
                }
                var from = PageUtilities.GetCurrentPage(CurrentPage);
                foreach (var next in names)
                {
                    var page = CreatePage(next);
                    await CurrentPage.Navigation.PushAsync(page, animated);
                    PageUtilities.OnNavigatedFrom(from, parameters);
                    PageUtilities.OnNavigatedTo(page, parameters);
                    from = page;
                }
            });

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null)
            => Run(async () =>
            {
                parameters = parameters ?? new NavigationParameters();
                Page popped;
                _popping = true;
                try
                {
                    popped = await CurrentPage.Navigation.PopAsync();
                }
                finally
                {
                    _popping = false;
                }
                if (popped == null)
                {
                    throw new InvalidOperationException("There is no page to go back to.");
                }
                PageUtilities.OnNavigatedFrom(popped, parameters);
                PageUtilities.OnNavigatedTo(PageUtilities.GetCurrentPage(Application.Current.MainPage), parameters);
                PageUtilities.DestroyPage(popped);
            });

        public Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
            => Run(async () =>
            {
                parameters = parameters ?? new NavigationParameters();
                var stack = CurrentPage.Navigation.NavigationStack.ToList();
                _popping = true;
                try
                {
                    await CurrentPage.Navigation.PopToRootAsync();
                }
                finally
                {
                    _popping = false;
                }
                foreach (var page in stack.Skip(1).Reverse())
                {
                    PageUtilities.OnNavigatedFrom(page, parameters);
                    PageUtilities.DestroyPage(page);
                }
                PageUtilities.OnNavigatedTo(stack[0], parameters);
            });

        /// <summary>
        /// As Prism does, a failure is not thrown but handed back in the result.
        /// </summary>
        private static async Task<INavigationResult> Run(Func<Task> navigation)
        {
            try
            {
                await navigation();
                return new NavigationResult { Success = true };
            }
            catch (Exception exception)
            {
                return new NavigationResult { Exception = exception };
            }
        }

        private Page CreatePage(string name)
        {
            var page = (Page)_container.Resolve(_container.GetPageType(name));
            if (ViewModelLocator.GetAutowireViewModel(page) == null)
            {
                ViewModelLocator.SetAutowireViewModel(page, true);
            }
            if (page is NavigationPage navigationPage)
            {
                navigationPage.Popped += (sender, e) =>
                {
                    if (_popping)
                    {
                        return;
                    }
                    var parameters = new NavigationParameters();
                    PageUtilities.OnNavigatedFrom(e.Page, parameters);
                    PageUtilities.OnNavigatedTo(navigationPage.CurrentPage, parameters);
                    PageUtilities.DestroyPage(e.Page);
                };
            }
            return page;
        }
    }
}
