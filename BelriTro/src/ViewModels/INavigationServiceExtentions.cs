/*
 * Lets callers navigate by view model type instead of by a page name string: INavigationUtils
 * resolves the name, and the call goes on to Prism's NavigateAsync with the same parameters, modal
 * flag and animation setting.
 */
using Prism.Navigation;
using BelriTro.Helpers;
using System.Threading.Tasks;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// INavigationService拡張メソッド
    /// </summary>
    public static class INavigationServiceExtentions
    {
        public static Task<INavigationResult> NavigateAsync<TViewModel>(
            this INavigationService navigationService,
            INavigationParameters parameters = null,
            bool? useModalNavigation = null,
            bool animated = true) where TViewModel : ViewModelBase
        {
            string pageName = INavigationUtils.GetPageNameFromViewModelType(typeof(TViewModel));
            return navigationService.NavigateAsync(pageName, parameters, useModalNavigation, animated);
        }
    }
}
