/*
 * Shows the account settings menu and carries out what each tapped entry asks for. It builds four
 * entries: two pages (vehicle, email) and two actions (credit card, account deletion). The actions
 * are marked by reserved PageName strings instead of page names. One handler on NavigateCommand
 * reads SelectedItem.Value and branches on PageName: delete the account after a confirmation, look
 * up a stored card, or otherwise run CommonMenuActionImpl. The selection is set back to null after
 * every branch.
 */
using Prism.Navigation;
using Prism.Services;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BelriTro.ViewModels
{
	/// <summary>
	/// メニュー・アカウント設定ページViewModel
	/// </summary>
	public class MenuAccountPageViewModel : MenuPageViewModelBase
	{
		/// <summary>
		/// Reserved PageName values that the handler matches to run an action instead of
		/// navigating. They must not equal any page name used in the item list.
		/// </summary>
		private const string _DELETEACCOUNT_ACTION = "DeleteAccountAction";
		private const string _MANAGECREDITCARD_ACTION = "ManageCreditCardAction";	

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MenuAccountPageViewModel(
			INavigationService navigationService,
			IPageDialogService pageDialogService,
			IApiService apiService,
			IAccountService accountService,
			IPaymentService paymentService)
			: base(navigationService, pageDialogService, apiService)
		{
			// メニュー項目設定
			var items = new List<MenuItemModel>
			{
				new MenuItemModel
				{
					// GetLatestUserInfo = true makes the handler fetch account info first. The
					// common action is skipped unless that fetch returns true.
					PageName = nameof(ManageVehiclePageViewModel),
					HasNavigatePage = true,
					Title = ResourceUtils.GetResx("MenuAccount_Item1"),
					GetLatestUserInfo = true
				},
				new MenuItemModel
				{
					PageName = nameof(ChangeEmailPageViewModel),
					HasNavigatePage = true,
					Title = ResourceUtils.GetResx("MenuAccount_Item2"),
					GetLatestUserInfo = true
				},
				new MenuItemModel
				{
					PageName = _MANAGECREDITCARD_ACTION,
					Title = ResourceUtils.GetResx("MenuAccount_Item3")
				},
				new MenuItemModel
				{
					PageName = _DELETEACCOUNT_ACTION,
					Title = ResourceUtils.GetResx("MenuAccount_Item5")
				},
			};
			MenuItems = new ObservableCollection<MenuItemModel>(items);

			// Runs on each menu tap, and every branch awaits its service calls before the
			// selection is cleared.
			NavigateCommand.Subscribe(async () =>
			{
				// リストタップ時の処理
				var item = SelectedItem.Value;
				// With no selected item, nothing runs and the selection is left as it is.
				if (item != null)
				{
					// アカウント削除の場合
					if (_DELETEACCOUNT_ACTION.Equals(item.PageName))
					{
						// アカウント削除確認
						if (await pageDialogService.DisplayAlertAsync(
							cancelButton: ResourceUtils.GetResx("COMMON_ButtonNo"),
							message: ResourceUtils.GetResx("MenuAccount_ConfirmationMessage1"),
							acceptButton: ResourceUtils.GetResx("COMMON_ButtonYes"),
							title: ""))
						{
							// アカウント削除
							try
							{
								// The result is an object, so success is only a boxed true. False,
								// null or any other type leaves the user on this page, with no
								// message from this branch.
								var result = await RequestAsync(async () => await accountService.RemoveAccount());
								// On success the order matters: authorization and account settings
								// are cleared before navigating to the top page. Only then is the
								// completion message shown.
								if (result is bool removeResult && removeResult)
								{
									// 処理成功時による認可情報の削除
									StatusService.RemoveAuthorization(apiService);
									// アカウント設定項目の削除
									StatusService.ClearAccountSettings();
									// メニュー項目非選択状態に戻す
									SelectedItem.Value = null;
									// 起動初期のページへ移動
									await navigationService.NavigateAsync("app:///NavigationPage/TopPage");
									// 戻るボタン押下の際に宛先入力ページが表示されないよう
									// すべてのページスタックから削除する
									await GoBackTopWithNoStack();
									// アカウント削除メッセージ表示
									await pageDialogService.DisplayAlertAsync(
										cancelButton: ResourceUtils.GetResx("COMMON_ButtonClose"),
										message: ResourceUtils.GetResx("MenuAccount_Message1"),
										title: "");
								}
							}
							catch (GMOErrorException ex)
							{
								// The exception is logged and a generic server error is shown. The
								// selection is still cleared below.
								Logger.Log(ex.ToString(), Category.Exception);
								ShowError(ResourceUtils.GetResx("SERVER_ErrorOther1"), ResourceUtils.GetResx("APP_ErrorTitle6"));
							}
						}
					}
					else if (_MANAGECREDITCARD_ACTION.Equals(item.PageName))
					{
						try
						{
							// The as cast gives null when RequestAsync returns anything other than
							// the search result type. That case then falls through to the
							// Exception.Value check.
							var searchCardResult = await RequestAsync(async () => await paymentService.SearchCard()) as Services.GMOPGLib.Outputs.SearchCardViewModel;
							// Only the first card in Results is used, even when several are
							// returned.
							if (searchCardResult != null && searchCardResult.Results != null && searchCardResult.Results.Length > 0)
							{
								// The first card's sequence is stored in the local setting before
								// the manage page opens.
								StatusService.LocalSetting.Value.CardSeq = searchCardResult.Results[0].CardSeq;
								Services.GMOPGLib.Inputs.CardInfo cardInfo = new Services.GMOPGLib.Inputs.CardInfo
								{
									cardNo = CreditCardHelper.ToCardNoString(searchCardResult.Results[0].CardNo, false),
									expire = CreditCardHelper.ToCardExpireString(searchCardResult.Results[0].Expire)
								};
								// The manage page receives the formatted card number and expiry
								// under the key "cardInfo".
								var parameters = new NavigationParameters
								{
									{ "cardInfo", cardInfo }
								};
								await navigationService.NavigateAsync<ManageCreditCardPageViewModel>(parameters);
							}
							else if (Exception.Value == null) // GMOがエラー返さなかったが結果０
							{
								// The register page opens only when the lookup found no card and
								// Exception.Value is null. When Exception.Value is set, neither
								// page opens.
								await navigationService.NavigateAsync<RegisterCreditCardPageViewModel>();
							} // else ExceptionハンドラはsearchCardResultでnull Check入っているため省略する
						}
						catch (GMOErrorException ex)
						{
							Logger.Log(ex.ToString(), Category.Exception);
							ShowError(ResourceUtils.GetResx("SERVER_ErrorOther1"), ResourceUtils.GetResx("APP_ErrorTitle6"));
						}
					}
					else
					{
						// ページ移動
						if (item.GetLatestUserInfo)
						{
							// 現在のアカウント情報の取得
							var result = await RequestAsync(async () => await accountService.RetrieveAccountInfo());
							if (result is bool retrieveResult && retrieveResult)
							{
								await CommonMenuActionImpl();
							}
						}
						else
						{						
							// Items without GetLatestUserInfo go straight to the common action
							// without a fetch.
							await CommonMenuActionImpl();
						}
					}
					// メニュー項目非選択状態に戻す
					SelectedItem.Value = null;
				}
			});
		}
	}
}
