/*
 * Drives an email authentication screen. The constructor picks the authentication code and email
 * entries out of the supplied input list, removes this screen's route from the navigation history
 * and wires up the authentication command. Each time the command runs, it shows a loading mask and
 * then checks three things in turn: that the inputs are valid, that the booklet exists through the
 * connection service, and that the booklet is stored in the local database. Any failure clears the
 * mask and stops the run. On success it clears clipboard text, stamps both entries with the
 * booklet GUID and passes the same list on to the group member selection page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Helpers.Services;
using BelriTro.Helpers.SpecialFieldObjects;
using BelriTro.Models;
using BelriTro.Models.Common;
using BelriTro.Navigation;
using BelriTro.Services.DataStores;
using BelriTro.Views;
using Xamarin.Essentials;


namespace BelriTro.ViewModels
{
    public class EmailAuthenticationViewModel : ViewModelBase
    {
        #region プロパティ

        public ReactiveProperty<string> ShowErrorText { get; } = new ReactiveProperty<string>("");

        public ReactiveProperty<AuthenticationCodeInputItem> Code { get; } = new ReactiveProperty<AuthenticationCodeInputItem>();

        public ReactiveProperty<EmailInputItem> Email { get; } = new ReactiveProperty<EmailInputItem>();

        /// <summary>
        /// 認証ボタンを押したかどうか
        /// </summary>
        ReactiveProperty<bool> IsPushedAuthenticationButton { get; }

        public ReactiveCommand AuthenticationCommand { get; } = new ReactiveCommand();


        #endregion

        #region 【初期化メソッド】

        public EmailAuthenticationViewModel(
            INavigationService navigationService,
            List<SpecialInputItem> inputItemList,
            IDialogService dialogService,
            string bookletGuid
            ) : base()
        {
            IsPushedAuthenticationButton = new ReactiveProperty<bool>(false);

            this.PageTitle = "";
            this.PageSubTitle = "";

            // ★backボタン無効
            this.IsBackButtonEnabled = false;

            // ★リクエストを再表示しない場合は、ボタン表示
            this.IsDoNotRequestAgainButtonEnabled = true;

            // NavigationVisaの履歴から削除する
            NavigationParameters parameter = new NavigationParameters { { PageParamKey.NewBookletGuid.ToString(), bookletGuid } };
            // This runs once at construction, using the same input list and booklet GUID that the
            // command later forwards when it navigates.
            MyNavigationVisaManager.DestroyRouteFromHistory(ScreenNavigationManager.SCREEN_NAME_EmailAuthenticationPage, inputItemList, parameter);




            // 入力欄生成
            foreach (var inputItem in inputItemList)
            {
                // Both type checks run for every item, so if several items share a type, the last
                // one wins; if there is none, the property stays null.
                if (inputItem is AuthenticationCodeInputItem code)
                {
                    this.Code.Value = code;
                }
                if (inputItem is EmailInputItem email)
                {
                    this.Email.Value = email;
                }
            }


            // 認証ボタン押下処理
            AuthenticationCommand.Subscribe(async () =>
            {
                //マスク処理
                CustomUserDialogService.Instance.Loading(showImmediately: true);

                // 認証ボタンを押した                
                this.IsPushedAuthenticationButton.Value = true;

                // 入力ルール判定　NG(赤枠)
                if (!IsAllInputItemListValid(inputItemList))
                {
                    // マスク解除
                    CustomUserDialogService.Instance.Loading(showImmediately: false);
                    // The mask is cleared before each early return; otherwise the loading overlay
                    // would stay on screen after a failed check.
                    return;
                }


                // （学力テストの小冊子のみ）
                // 【オンライン時MW】submit_answerから小冊子取得
                if (!await ServiceManagerX.Services.Connect.ExistBookletWhenSubmitAsync(bookletGuid))
                {
                    // マスク解除
                    CustomUserDialogService.Instance.Loading(showImmediately: false);
                    return;
                }


                // 認証コード取得後、 クリップボードの値が取得された場合削除
                // 画面遷移後に実行するとIphoneはエラー
                if (Clipboard.HasText)
                {
                    // The returned task is started but not awaited, so the command carries on at
                    // once while the clipboard is being cleared.
                    Clipboard.SetTextAsync(String.Empty);
                }



                // ローカルDBから対象の小冊子画像のパスを取得して、inputItemListにセットする
                var bookletItem = await ServiceManagerX.Services.Database.LoadLoginedExamineeBookletAsync(bookletGuid, retryCount: 10);
                // A null result after the load, which is given a retry count of 10, ends the run
                // with an alert that includes the booklet GUID.
                if (bookletItem is null)
                {
                    // マスク解除
                    CustomUserDialogService.Instance.Loading(showImmediately: false);
                    // エラー
                    // 動画からカメラ画像取得時に発生する可能性があるのでエラーログ不要
                    await dialogService.ShowAlertMessageAsync($"保存エラーが発生しました。1\n再読み取りを実施してから、対象ページでご確認ください。\n{bookletGuid}");

                    return;
                }
                // First() throws if the list holds no item of that type; with one present, the
                // GUID lands on a list item that the constructor also bound, the last of that
                // type, so only one match is the same object.
                inputItemList.Where(x => x is AuthenticationCodeInputItem).Select(x => (AuthenticationCodeInputItem)x).First().BookletGuid = bookletGuid;
                inputItemList.Where(x => x is EmailInputItem).Select(x => (EmailInputItem)x).First().BookletGuid = bookletGuid;


                // 画面遷移
                var navigationParams = new NavigationParameters {
                            {PageParamKey.CC.ToString(), inputItemList },
                            {PageParamKey.NewBookletGuid.ToString(), bookletGuid }
                        };
                // The list is passed by reference under the CC key, so the next page receives the
                // items just stamped with the GUID.
                await navigationService.NavigateAsync<SelectionGroupMemberPage>(navigationParams);


            });
        }

        #endregion
    }
}
