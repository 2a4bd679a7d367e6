/*
 * Shows one license's title and full text, both taken from navigation parameters on arrival.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;

namespace BelriTro.ViewModels
{
    public class LicenseViewPageViewModel : ViewModelBase
    {
        public ReactivePropertySlim<string> LicenseText { get; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> TitleText { get; } = new ReactivePropertySlim<string>();

        public LicenseViewPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService)
            : base(navigationService, pageDialogService)
        {
        }

        #region Override Methods

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing name or text yields null, which is replaced by an empty string so the
            // bound labels always get a string.
            this.TitleText.Value = parameters.GetValue<string>("name") ?? "";
            this.LicenseText.Value = parameters.GetValue<string>("license") ?? "";

            base.OnNavigatedTo(parameters);
        }

        #endregion Override Methods
    }
}
