/*
 * Shows the push-notification history handed over by the menu and opens a notification's link when
 * one is tapped. OnNavigatedTo reads the list and runs UpdatePushHistories inside
 * ExecuteLoadingAsync. That step fills the bound collection, clears the unread flag behind the
 * menu's marker, and stores the highest history Id. SelectedCommand drives Selected, which takes
 * SelectedItem as its input and clears it when done.
 */
using System.Collections.Generic;
using Reactive.Bindings;
using Prism.Navigation;
using Prism.Services;
using BelriTro.Services;
using System.Collections.ObjectModel;
using System.Linq;
using BelriTro.Models;
using BelriTro.Common;
using System;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace BelriTro.ViewModels
{
    public class PushNotificationListPageViewModel : ApiViewModelBase
    {
        ObservableCollection<PushHistoryModel> _pushHistories;
        public ObservableCollection<PushHistoryModel> PushHistories
        {
            get => _pushHistories;
            set => SetProperty(ref _pushHistories, value);
        }

        public ReactivePropertySlim<PushHistoryModel> SelectedItem { get; } = new ReactivePropertySlim<PushHistoryModel>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        public ReactivePropertySlim<bool> HasNotification { get; } = new ReactivePropertySlim<bool>(true, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        public AsyncReactiveCommand SelectedCommand { get; } = new AsyncReactiveCommand();

        public PushNotificationListPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService)
            : base(navigationService, pageDialogService, apiService)
        {
            // The command stays disabled until Selected's task completes, so a second tap during a
            // browser launch is not processed.
            SelectedCommand.Subscribe(async () => await Selected());
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // MenuPageViewModel sets this key only after GetPushHistories has returned a
            // List<PushHistoryModel>.
            List<PushHistoryModel> pushHistories = parameters["pushHistories"] as List<PushHistoryModel>;

            await ExecuteLoadingAsync(async () =>
            {
                return await UpdatePushHistories(pushHistories);
            }, "");
        }

        private async Task Selected()
        {
            if (SelectedItem.Value == null)
            {
                return;
            }

            // A URL is opened only when all three checks hold: the type is not UnpaidExit, the
            // item allows opening, and PushUrl parses as an absolute URI. Relative or malformed
            // URLs are therefore skipped without an error.
            var pushTypeValidate = SelectedItem.Value.PushType != PushType.UnpaidExit;
            var checkOpenBrowser = SelectedItem.Value.IsCanBeOpened;
            var checkValidatePushUrl = Uri.TryCreate(SelectedItem.Value.PushUrl, UriKind.Absolute, out var result);

            if (pushTypeValidate && checkOpenBrowser && checkValidatePushUrl)
            {
                // 外部ブラウザでURLを開く
                await Browser.OpenAsync(new Uri(SelectedItem.Value.PushUrl), BrowserLaunchMode.External);
            }

            // 選択状態を解除
            SelectedItem.Value = null;
        }

        /// <summary>
        /// プッシュ履歴情報の更新
        /// </summary>
        /// <param name="pushHistories"></param>
        private async Task<object> UpdatePushHistories(List<PushHistoryModel> pushHistories)
        {
            PushHistories = new ObservableCollection<PushHistoryModel>(pushHistories);

            bool hasHistories = (PushHistories.Count() > 0);

            HasNotification.Value = hasHistories;

            // Cleared whether or not any history exists, so the menu's unread marker disappears on
            // its next rebuild.
            StatusService.HasUnreadNotification = false;
            // 最後に受信した通知のIDを更新する
            if (hasHistories)
            {
                // Max throws on an empty sequence, which the hasHistories check prevents. Example:
                // Ids 3, 7 and 5 store 7.
                StatusService.LocalLatestPushHistoryId.Value = pushHistories.Max(x => x.Id);
                // Saving happens only when a new Id was stored above.
                await StatusService.SaveSetting();
            }

            // The null result only satisfies the object-returning delegate that
            // ExecuteLoadingAsync expects.
            return null;
        }
    }
}
