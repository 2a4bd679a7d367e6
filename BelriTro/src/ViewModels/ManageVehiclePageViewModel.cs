/*
 * Shows the account's first license plate and lets the user register or remove it. Unlike the
 * credit card page, OnNavigatedTo reads the plate from the locally stored account info, not from
 * navigation parameters. RegisterCommand opens the vehicle registration page. UnregisterCommand
 * asks for confirmation, removes the plate by its Id through the account service, and on a true
 * result clears the local plate list and resets the displayed vehicle.
 */
using System;
using System.Linq;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Services;
using System.Reactive.Linq;
using BelriTro.Helpers;
using BelriTroApiModels.Models.ViewModels;
using BelriTroApiModels.Models.CommonModels;
using BelriTroApiModels.Models;
using Reactive.Bindings.Extensions;
using BelriTro.Converters;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    public class ManageVehiclePageViewModel : ApiViewModelBase
    {
        /// <summary>
        /// ナンバー登録済みフラグ
        /// </summary>
        public ReactiveProperty<bool> Registered { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 車両情報
        /// </summary>
        public ReactivePropertySlim<LicensePlateViewModel> VehicleInfo { get; } = new ReactivePropertySlim<LicensePlateViewModel>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        /// <summary>
        /// 車両削除コマンド
        /// </summary>
        public AsyncReactiveCommand UnregisterCommand { get; } = new AsyncReactiveCommand();

        /// <summary>
        /// 車両登録コマンド
        /// </summary>
        public AsyncReactiveCommand RegisterCommand { get; } = new AsyncReactiveCommand();

		public ManageVehiclePageViewModel(INavigationService navigationService
			, IPageDialogService pageDialogService
			, IApiService apiService
			, IAccountService accountService
		)
			: base(navigationService, pageDialogService, apiService)
		{
			// 車両登録コマンド
			RegisterCommand.Subscribe(async () =>
			{
				await NavigationService.NavigateAsync<RegisterVehiclePageViewModel>();
			});

			// 車両削除コマンド
			UnregisterCommand.Subscribe(async () =>
			{
				if (await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("ManageVehicle_ConfirmationMessage1"), ResourceUtils.GetResx("COMMON_ButtonYes"), ResourceUtils.GetResx("COMMON_ButtonNo")))
				{
					// A null Id is sent as 0 through GetValueOrDefault.
					var result = await this.RequestAsync(async () => await accountService.RemoveVehicle(VehicleInfo.Value.Id.GetValueOrDefault()));
					if (result is bool && (bool)result)
					{
						await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("ManageVehicle_Message1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
						// The whole local plate list is dropped, not just the shown plate, so the
						// next OnNavigatedTo finds no vehicle and stays unregistered.
						this.StatusService.LocalSetting.Value.AccountInfo.LicensePlates = null;
						// An empty model rather than null keeps VehicleInfo.Value non-null, as
						// OnNavigatedTo also does.
						this.VehicleInfo.Value = new LicensePlateViewModel();
						this.Registered.Value = false;
					}
				}
			});

		}

		/// <summary>
		/// ページ表示時
		/// </summary>
		/// <param name="parameters">ナビゲーションパラメータ</param>
		public override void OnNavigatedTo(INavigationParameters parameters)
		{
			// A missing local setting, account info or plate list each yields null here, which
			// marks the page unregistered; only the first plate is ever shown.
			var vehicle = this.StatusService.LocalSetting.Value?.AccountInfo?.LicensePlates?.FirstOrDefault();
			this.Registered.Value = vehicle != null;
			this.VehicleInfo.Value = vehicle ?? new LicensePlateViewModel();
		}
    }
}
