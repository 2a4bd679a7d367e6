/*
 * Base for pages where the user enters a code sent by email. It holds the required code, the
 * address the code was sent to, and an error text with a flag for showing it. ShowErrorText and
 * AuthenticationCommand have protected setters and are not created here, so they stay null until a
 * derived class assigns them.
 */
using System.ComponentModel.DataAnnotations;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Services;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// メールで届いた認証コードを入力する画面の基底
    /// </summary>
    public class EmailAuthenticationPageViewModelBase : ApiViewModelBase
    {
        /// <summary>
        /// 認証コード
        /// </summary>
        [Required]
        public ReactiveProperty<string> Code { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 認証コードの送信先メールアドレス
        /// </summary>
        public ReactivePropertySlim<string> Email { get; } = new ReactivePropertySlim<string>();

        /// <summary>
        /// エラー文言
        /// </summary>
        public ReactivePropertySlim<string> ErrorText { get; } = new ReactivePropertySlim<string>(string.Empty);

        /// <summary>
        /// エラー文言を表示するか
        /// </summary>
        public ReadOnlyReactivePropertySlim<bool> ShowErrorText { get; protected set; }

        /// <summary>
        /// 認証ボタンのコマンド
        /// </summary>
        public AsyncReactiveCommand AuthenticationCommand { get; protected set; }

        public EmailAuthenticationPageViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService)
            : base(navigationService, pageDialogService, apiService)
        {
            // Makes Code report a validation error while it is empty, by its Required attribute.
            Code.SetValidateAttribute(() => Code);
        }
    }
}
