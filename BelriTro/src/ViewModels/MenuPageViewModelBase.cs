/*
 * Shared base for menu view models. It holds the menu list, the selected item and the command that
 * a derived class subscribes to, and CommonMenuActionImpl turns the currently selected item into
 * either in-app navigation or an external browser launch.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using Xamarin.Essentials;

namespace BelriTro.ViewModels
{
    public abstract class MenuPageViewModelBase : ApiViewModelBase
    {
        ObservableCollection<MenuItemModel> _menuItems;
        public ReactivePropertySlim<MenuItemModel> SelectedItem { get; } = new ReactivePropertySlim<MenuItemModel>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        /// <summary>
        /// AsyncReactiveCommand stays disabled until the subscribed handler's task completes, so
        /// taps made while a request is running are not handled twice.
        /// </summary>
        public AsyncReactiveCommand NavigateCommand { get; } = new AsyncReactiveCommand();

        protected MenuPageViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService)
            : base(navigationService, pageDialogService, apiService)
        {
        }

        /// <summary>
        /// Reads SelectedItem itself instead of taking the item as an argument and returns quietly
        /// when it is null. Any exception from navigation or from building the Uri, such as a
        /// malformed URL in PageName, is caught and logged at Debug level, so callers never see a
        /// failure.
        /// </summary>
        protected async Task CommonMenuActionImpl(INavigationParameters param = null)
        {
            MenuItemModel menuItem = SelectedItem.Value;

            if (menuItem == null)
            {
                return;
            }

            try
            {
                if (menuItem.HasNavigatePage)
                {
                    // PageName holds a view-model name here and is converted to the registered
                    // page name before navigating.
                    string pageName = INavigationUtils.GetPageNameFromViewModelName(menuItem.PageName);
                    await NavigationService.NavigateAsync(pageName, param);
                }
                else
                {
                    // 外部ブラウザで開くページ
                    await Browser.OpenAsync(new Uri(menuItem.PageName), BrowserLaunchMode.External);
                }

            }
            catch (Exception e)
            {
                Logger.Log(e.ToString(), Category.Debug, Priority.None);
            }
        }

        public ObservableCollection<MenuItemModel> MenuItems
        {
            get => _menuItems;
            set => SetProperty(ref _menuItems, value);
        }
    }
}
