/*
 * Holds the progress message for a busy overlay and derives from it whether the overlay should be
 * shown, so callers only need to set or clear the text.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using System.Reactive.Linq;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// 通信中状態を表示するクラス
    /// </summary>
    public class BusyIndicatorPageViewModel : ViewModelBase
    {
        /// <summary>
        /// 表示するメッセージ
        /// </summary>
        public ReactivePropertySlim<string> ProgressText { get; } = new ReactivePropertySlim<string>();
        /// <summary>
        /// 状態表示ダイアログを表示するかどうか
        /// </summary>
        public ReadOnlyReactiveProperty<bool> ShowDialog { get; }

        /// <summary>
        /// BusyIndicatorPageViewModelのコンストラクタ
        /// </summary>
        /// <param name="navigationService">Prismが提供するナビゲーションサービスクラス</param>
        /// <param name="pageDialogService">Prismが提供するダイアログサービスクラス</param>
        public BusyIndicatorPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService) : base(navigationService, pageDialogService)
        {
            // ShowDialog follows ProgressText: null or empty text hides the dialog, and any other
            // text shows it. It is read-only, so clearing the text is the way to hide the dialog.
            ShowDialog = ProgressText.Select(x => !string.IsNullOrEmpty(x)).ToReadOnlyReactiveProperty();
        }
    }
}
