/*
 * Builds the side menu and handles taps on it. OnNavigatedTo rebuilds the item list from the
 * current login state. The NavigateCommand handler reads SelectedItem, may refresh account data,
 * fetches whatever the target page needs through RequestAsync, and then hands over to
 * CommonMenuActionImpl in the base class, which either navigates or opens a browser. The logout
 * entry never takes that path and is routed to LogoutAction instead. SelectedItem is the state
 * shared between the handler and the base class, so it must still hold the tapped item when
 * CommonMenuActionImpl runs, and it is cleared only afterwards.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace BelriTro.ViewModels
{
    public class MenuPageViewModel : MenuPageViewModelBase
    {
        // ログアウト
        private const string _LOGOUT_ACTION = "LogoutAction";
        private readonly IPushNotificationService _pushNotificationService;

        public MenuPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IPushNotificationService pushNotificationService,
            IAccountService accountService,
            IHelpMeService helpMeService,
            ILoggerService loggerService)
            : base(navigationService, pageDialogService, apiService)
        {
            _pushNotificationService = pushNotificationService;

            NavigateCommand
            .Subscribe(async () =>
            {
                MenuItemModel menuItem = SelectedItem.Value;
                if (menuItem == null)
                {
                    return;
                }
                // LogoutAction is async void and is not awaited, so the selection below is cleared
                // as soon as the confirmation dialog starts, not after the user answers.
                if (_LOGOUT_ACTION.Equals(menuItem.PageName))
                {
                    LogoutAction();
                    SelectedItem.Value = null;
                    return;
                }

                // Acts as a continue flag rather than a pure login state. It becomes true when no
                // account refresh is needed or when the refresh succeeds, and the data fetches
                // below reset it to false on failure. Example: the inquiry item (GetLatestUserInfo
                // true) is tapped while logged in and RetrieveAccountInfo returns false; the flag
                // stays false, nothing is fetched or opened, and only the selection is cleared.
                bool isLogin = false;

                // 　ログイン中の場合、ユーザ情報更新
                if (menuItem.GetLatestUserInfo && StatusService.AfterLogin.Value)
                {
                    object isLoginResult = await RequestAsync(async () =>
                    {
                        return await accountService.RetrieveAccountInfo();
                    });

                    // 結果がbool かつ trueの場合遷移継続
                    if ((isLoginResult is bool isLoginResultBool) && isLoginResultBool)
                    {
                        isLogin = true;
                    }
                }
                else
                {
                    // ログインしていない場合遷移継続
                    isLogin = true;
                }

                // Stays null for items that pass no data, such as the inquiry and other-menu
                // pages; only the notification and payment branches fill it.
                NavigationParameters param = null;

                // ログイン & 遷移継続の場合
                if (isLogin)
                {
                    // Page names are compared as plain strings, so these literals must match the
                    // PageName values set in BuildMenuItems.
                    if ("SelectInquiryItemPageViewModel".Equals(menuItem.PageName))
                    {
                        // お問い合わせAPI呼び出し
                        object result = await RequestAsync(async () =>
                        {
                            return await helpMeService.GetContactItems();
                        });
                        // The inquiry page gets its items through LocalSetting rather than
                        // navigation parameters. Any result other than a
                        // HelpMeContactItemViewModel cancels the navigation.
                        if (result is HelpMeContactItemViewModel contactItemViewModel)
                        {
                            // お問い合わせAPIの項目をStutasに格納
                            StatusService.LocalSetting.Value.ContactItems = contactItemViewModel;
                        }
                        else
                        {
                            isLogin = false;
                        }
                    }
                    else if ("PushNotificationListPageViewModel".Equals(menuItem.PageName))
                    {
                        object result = await RequestAsync(async () =>
                        {
                            return await _pushNotificationService.GetPushHistories();
                        });

                        if (result is List<PushHistoryModel> pushHistories)
                        {
                            // The key must match the one PushNotificationListPageViewModel reads
                            // in OnNavigatedTo.
                            param = new NavigationParameters
                            {
                                { "pushHistories", result }
                            };
                        }
                        else
                        {
                            isLogin = false;
                        }
                    }
                    else if ("PaymentHistoryListPageViewModel".Equals(menuItem.PageName))
                    {
                        object result = await RequestAsync(async () =>
                        {
                            return await accountService.GetPaymentHistories();
                        });

                        if (result is GetPaymentHistoryViewModel paymentHistories)
                        {
                            // PaymentHistoryListPageViewModel reads this back under the same key
                            // and does not check whether it is absent.
                            param = new NavigationParameters
                            {
                                { "paymentHistories", result }
                            };
                        }
                        else
                        {
                            isLogin = false;
                        }
                    }

                    if (isLogin)
                    {
                        await CommonMenuActionImpl(param);
                    }
                }

                // Runs on every path, including a cancelled or failed request. SelectedItem raises
                // only on a changed value, so clearing it lets the same item be tapped again.
                SelectedItem.Value = null;
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The menu is rebuilt on every visit, so the login-only entries and the unread marker
            // reflect the status at that moment.
            BuildMenuItems();
        }

        private void BuildMenuItems()
        {
            List<MenuItemModel> menuItems = new List<MenuItemModel>();

            // The first three entries are added regardless of login state.
            menuItems.Add(new MenuItemModel()
            {
                PageName = nameof(SelectInquiryItemPageViewModel),
                Title = ResourceUtils.GetResx("Menu_Item1"),
                IconFileName = "icon_menu_contact.png",
                HasNavigatePage = true,
                GetLatestUserInfo = true,
            });

            // The only entry whose PageName is a URL from AppSettings and which sets no
            // HasNavigatePage, so it relies on the browser branch of CommonMenuActionImpl.
            menuItems.Add(new MenuItemModel()
            {
                PageName = AppSettings.Instance.AboutUpdatesUrl,
                Title = ResourceUtils.GetResx("Menu_Item2"),
                IconFileName = "icon_menu_information.png",
            });

            menuItems.Add(new MenuItemModel()
            {
                PageName = nameof(MenuOtherPageViewModel),
                Title = ResourceUtils.GetResx("Menu_Item3"),
                IconFileName = "icon_menu_tarms.png",
                HasNavigatePage = true,
            });

            // ログイン時のみ表示
            if (StatusService.AfterLogin.Value)
            {
                // InformationIcon copies HasUnreadNotification at build time and changes only when
                // the menu is rebuilt.
                menuItems.Add(new MenuItemModel()
                {
                    PageName = nameof(PushNotificationListPageViewModel),
                    Title = ResourceUtils.GetResx("Menu_Item6"),
                    IconFileName = "icon_menu_notification.png",
                    HasNavigatePage = true,
                    InformationIcon = StatusService.HasUnreadNotification
                });

                // This literal must equal the string tested in the NavigateCommand handler, where
                // the payment histories are fetched.
                menuItems.Add(new MenuItemModel()
                {
                    PageName = "PaymentHistoryListPageViewModel",
                    Title = ResourceUtils.GetResx("Menu_Item7"),
                    IconFileName = "icon_menu_payment_history.png",
                    HasNavigatePage = true,
                });

                menuItems.Add(new MenuItemModel()
                {
                    PageName = nameof(MenuAccountPageViewModel),
                    Title = ResourceUtils.GetResx("Menu_Item4"),
                    IconFileName = "icon_menu_account.png",
                    HasNavigatePage = true,
                });

                // HasNavigatePage is set here but never reaches CommonMenuActionImpl, because the
                // handler intercepts this page name first.
                menuItems.Add(new MenuItemModel()
                {
                    PageName = _LOGOUT_ACTION,
                    Title = ResourceUtils.GetResx("Menu_Item5"),
                    IconFileName = "icon_menu_logout.png",
                    HasNavigatePage = true,
                });
            }

            MenuItems = new System.Collections.ObjectModel.ObservableCollection<MenuItemModel>(menuItems);
        }

        /// <summary>
        /// Logs out only after the user confirms and RemoveDeviceToken yields a bool true. A No
        /// answer or any other result leaves the session and the current page untouched.
        /// </summary>
        private async void LogoutAction()
        {
            // 確認ダイアログ表示
            if (await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("Menu_ConfirmationMessage1"), ResourceUtils.GetResx("COMMON_ButtonYes"), ResourceUtils.GetResx("COMMON_ButtonNo")))
            {
                object result = await RequestAsync(async () =>
                {
                    return await _pushNotificationService.RemoveDeviceToken();
                });

                // 結果がbool かつ trueの場合処理継続
                if ((result is bool resultBool) && resultBool)
                {
                    //APIリクエスト中にアップデートチェックなどから認証ヘッダに値が入らないように、ログアウトの場合のみ認証ヘッダ削除
                    StatusService.RemoveAuthorization(ApiService);
                    // Clears the stored account data once the authorization header has been
                    // removed.
                    StatusService.ClearAccountSettings();

                    // ログアウト時トップ画面へ遷移
                    SelectedItem.Value = null;
                    await NavigationService.NavigateAsync("app:///NavigationPage/TopPage");

                    // スタック消去
                    await GoBackTopWithNoStack(null);

                    // ログアウト成功メッセージ表示
                    await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("Menu_Message1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            }
        }
    }
}
