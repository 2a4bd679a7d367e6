/*
 * Drives the inquiry-type selection page: it lists contact items from the locally stored settings
 * and shows three confirmation items. Toggling a confirmation item recomputes Confirmed, which
 * counts only the items marked Required. NavigateCommand is enabled once an item is selected; when
 * that item's ServiceTicketViewFlag is set, every required confirmation must also be on.
 * ConfirmButtonCommand opens a confirmation item's link in the external browser.
 */
using BelriTro.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Reactive.Bindings;
using System.ComponentModel.DataAnnotations;
using System.Reactive.Concurrency;
using Reactive.Bindings.Extensions;
using BelriTro.Helpers;
using System.Reactive.Linq;
using BelriTroApiModels.Models.ViewModels;
using Prism.Services;
using Prism.Navigation;
using Xamarin.Essentials;

namespace BelriTro.ViewModels
{
    public class SelectInquiryItemPageViewModel : ViewModelBase
    {
        #region プロパティの実装
        /// <summary>
        /// お問い合わせで表示されるリスト
        /// </summary>
        public ObservableCollection<HelpMeContactItem> InqueryItemList { get; set; }

        /// <summary>
        /// 重要事項を確認しましたのスイッチが押された時のリスト
        /// </summary>
        public ObservableCollection<ConfirmItemModel> ConfirmItems { get; set; }


        /// <summary>
        /// 重要事項で確認して下さいというメッセージを表示するかのフラグ
        /// </summary>
        public ReadOnlyReactivePropertySlim<bool> ShowConfirms { get; }

        /// <summary>
        /// ボタンが押された時に実行される
        /// </summary>
        public AsyncReactiveCommand NavigateCommand { get; }

        /// <summary>
        /// 全て確認しましたスイッチがすべて押されているかのフラグ
        /// </summary>
        /// <value>確認が取れたら<see langword="true"/>、違う場合は<see langword="false"/></value>
        public ReactivePropertySlim<bool> Confirmed { get; } = new ReactivePropertySlim<bool>(false);


        /// <summary>
        /// 選択されたお問い合わせのアイテム
        /// </summary>
        [Required]
        public ReactiveProperty<HelpMeContactItem> SelectedInquiryItem { get; } = new ReactiveProperty<HelpMeContactItem>();


        /// <summary>
        /// 付録でリンクへ飛ぶボタンが押された時に実行される
        /// </summary>
        public AsyncReactiveCommand ConfirmButtonCommand { get; } = new AsyncReactiveCommand();

        /// <summary>
        /// 重要事項を確認しましたのスイッチが押された時に
        /// </summary>
        public AsyncReactiveCommand ChangeStatusCommand { get; } = new AsyncReactiveCommand();
        #endregion
        #region 初期化処理
        public SelectInquiryItemPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService
            ) : base(navigationService, pageDialogService)
        {
            InqueryItemList = new ObservableCollection<HelpMeContactItem>(StatusService.LocalSetting.Value.ContactItems.Items);

            // The first item carries a link button and is not required; the other two are required
            // and gate navigation for flagged items.
            var confirmItems = new List<ConfirmItemModel>()
            {
                new ConfirmItemModel(ResourceUtils.GetResx("SelectInquiryItem_Label2"), ResourceUtils.GetResx("SelectInquiryItem_Description1"))
                {
                    ButtonText = ResourceUtils.GetResx("SelectInquiryItem_Button1"),
                    ButtonURL = AppSettings.Instance.HowToConfirmUnpaidUrl
                },
                new ConfirmItemModel(ResourceUtils.GetResx("SelectInquiryItem_Label3"), ResourceUtils.GetResx("SelectInquiryItem_Description2"))
                {
                    Required = true
                },
                new ConfirmItemModel(ResourceUtils.GetResx("SelectInquiryItem_Label4"), ResourceUtils.GetResx("SelectInquiryItem_Description3"))
                {
                    Required = true
                }
            };
            ConfirmItems = new ObservableCollection<ConfirmItemModel>(confirmItems);

            // The command parameter is the tapped item. Any other parameter toggles nothing but
            // still recomputes Confirmed.
            ChangeStatusCommand.Subscribe(async x =>
            {
                if (x is ConfirmItemModel model)
                {
                    model.IsConfirm.Value = !model.IsConfirm.Value;
                }

                // True when every Required item is confirmed. With the second and third items on
                // and the first off, Confirmed is true.
                Confirmed.Value = ConfirmItems.All(b => b.Required is false || b.IsConfirm.Value);
            });


            //SelectInquiryItemPageが有効お問い合わせ画面か無効お問い合わせ画面かのデータ
            ShowConfirms = SelectedInquiryItem.Select(x => x != null && x.ServiceTicketViewFlag)
                                              .ToReadOnlyReactivePropertySlim();


            //有効お問い合わせ画面で「次へ」ボタンのcommand
            NavigateCommand = SelectedInquiryItem.Select(x => x != null)
                .CombineLatest(Confirmed, (selectedItem, confirmed) =>
                {
                    // With no selection the command stays disabled. A flagged item waits for
                    // Confirmed; an unflagged item enables the command right away.
                    bool result = false;
                    if (selectedItem)
                    {
                        if (SelectedInquiryItem.Value.ServiceTicketViewFlag)
                            result = confirmed;
                        else
                            result = true;
                    }
                    return result;
                })
                .ToAsyncReactiveCommand();
            NavigateCommand.Subscribe(async () =>
            {
                //無効お問い合わせにのクリックしたアイテムを次の画面に渡す
               
                var para = new NavigationParameters();
                // The next page receives the selected contact item under "contactItem".
                para.Add("contactItem", SelectedInquiryItem.Value);
                await NavigationService.NavigateAsync<ContactFormInputPageViewModel>(para);
            });

            //「所定のURLよりご確認」ボタンのveiwModel側の実装
            ConfirmButtonCommand.Subscribe(async x =>
            {
                // Any exception, such as from parsing a malformed URL into Uri or from launching
                // the browser, is logged rather than rethrown.
                try
                {
                    // A non-string or empty parameter does nothing, so items without a ButtonURL
                    // open no browser.
                    if (x is string url && string.IsNullOrEmpty(url) is false)
                    {
                        // External opens the link in the system browser rather than inside the
                        // app.
                        await Browser.OpenAsync(new Uri(url), BrowserLaunchMode.External);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(e.ToString());
                }
            });
        }
        #endregion
    }
}
