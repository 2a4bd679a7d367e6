/*
 * Shows a single image passed in through navigation and closes by going back.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;

namespace BelriTro.ViewModels
{
    public class ImagePreviewPageViewModel : ViewModelBase
    {
        public AsyncReactiveCommand CloseCommand { get; } = new AsyncReactiveCommand();

        public ReactivePropertySlim<string> ImageData { get; } = new ReactivePropertySlim<string>();

        public ImagePreviewPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService) : base(navigationService, pageDialogService)
        {
            CloseCommand.Subscribe(async () => await navigationService.GoBackAsync());
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Takes the image from the "image" navigation parameter and puts the string into
            // ImageData as received, with no conversion here.
            ImageData.Value = parameters.GetValue<string>("image");
        }
    }
}
