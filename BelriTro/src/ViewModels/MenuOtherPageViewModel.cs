/*
 * Shows the app information menu. Three entries carry a URL from AppSettings as their PageName,
 * and one carries the license page name with HasNavigatePage set. Every tap runs
 * CommonMenuActionImpl and then clears the selection.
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
	/// メニュー・アプリ情報ページViewModel
	/// </summary>
	public class MenuOtherPageViewModel : MenuPageViewModelBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MenuOtherPageViewModel(
			INavigationService navigationService,
			IPageDialogService pageDialogService,
			IApiService apiService)
			: base(navigationService, pageDialogService, apiService)
		{
			var items = new List<MenuItemModel>
			{
				new MenuItemModel
				{
					// PageName holds a URL here, not a page name, and HasNavigatePage is left
					// unset for this item and the next two.
					PageName = AppSettings.Instance.TermOfServiceUrl,
					Title = ResourceUtils.GetResx("MenuOther_Item1")
				},
				new MenuItemModel
				{
					PageName = AppSettings.Instance.ParkingAgreementUrl,
					Title = ResourceUtils.GetResx("MenuOther_Item2")
				},
				new MenuItemModel
				{
					PageName = AppSettings.Instance.PrivacyPolicyUrl,
					Title = ResourceUtils.GetResx("MenuOther_Item3")
				},
				new MenuItemModel
				{
					PageName = nameof(LicenseTopPageViewModel),
					Title = ResourceUtils.GetResx("MenuOther_Item4"),
					HasNavigatePage = true
				},
			};

			// 各メニュー項目共通処理
			MenuItems = new ObservableCollection<MenuItemModel>(items);
			NavigateCommand.Subscribe(async () =>
			{
				// Unlike the account menu, there is no null check on SelectedItem.Value before the
				// common action runs.
				await CommonMenuActionImpl();

				// 選択解除
				SelectedItem.Value = null;
			});
		}
	}
}
