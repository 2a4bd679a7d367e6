/*
 * Shared base for page view models. It wires a back command and a go-back-to-top command to Prism
 * navigation, and offers helpers that navigate while dropping pages from the stack. It also lets
 * the user take or pick a photo and returns it resized, and switches the navigation bar and status
 * bar color. StatusService and Logger are resolved from the Prism container up front. The other
 * services are resolved on first use and cached in static fields shared by every view model. For
 * images, PickResizedImageDataAndClear calls PickImage, reads the chosen file into memory, hands
 * the bytes to the compression service and then deletes the files in the image's folder.
 */
using Plugin.Media.Abstractions;
using Prism;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.DependencyServices;
using BelriTro.Helpers;
using BelriTro.Services;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, IDestructible
    {
        /// <summary>
        /// Resolved once per instance when it is constructed; the as cast leaves it null if the
        /// container returns something that is not an IStatusService.
        /// </summary>
        public IStatusService StatusService { get; } = PrismApplicationBase.Current.Container.Resolve(typeof(IStatusService)) as IStatusService;

        /// <summary>
        /// Both colors are read from application resources when the type is first used, so the
        /// MainColor and EZMainColor keys must already exist at that point.
        /// </summary>
        private static readonly Color _mainColor = (Color)Application.Current.Resources["MainColor"];
        private static readonly Color _ezMainColor = (Color)Application.Current.Resources["EZMainColor"];
        /// <summary>
        /// These static caches start null and are filled lazily by the methods that need them, then
        /// reused by all instances.
        /// </summary>
        private static IMediaAuthService _mediaAuthService;
        private static IPhotoPickerService _photoPickerService;
        private static IImageCompressionService _imageCompressionService;
        private static IAssemblyService _assemblyService;

        protected static ILoggerService Logger { get; } = PrismApplicationBase.Current.Container.Resolve(typeof(ILoggerService)) as ILoggerService;

        public AsyncReactiveCommand BackCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand GoBackTopCommand { get; } = new AsyncReactiveCommand();

        public ViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            BackCommand.Subscribe(async () =>
            {
                await NavigationService.GoBackAsync();
            });
            // A non-null command parameter is passed to the root page under the key goBackTop; a
            // null parameter sends no navigation parameters at all.
            GoBackTopCommand.Subscribe(async x =>
            {
                INavigationParameters parameters = null;
                if (x != null)
                {
                    Logger.Log(string.Format("GoBackTopCommand:Parameter={0}", x), Models.Category.Debug);
                    parameters = new NavigationParameters
                    {
                        { "goBackTop", x }
                    };
                }
                await GoBackTopWithNoStack(parameters);
            });
        }

        protected INavigationService NavigationService { get; private set; }

        protected IPageDialogService PageDialogService { get; private set; }


        public virtual void OnNavigatedFrom(INavigationParameters parameters) { }


        public virtual void OnNavigatedTo(INavigationParameters parameters) { }

        public virtual void Destroy() { }

        protected virtual async Task ToHomeWithNoStack(INavigationParameters parameters = null)
        {
            // The order matters: the home page is pushed first so that it is the last page when
            // every other page is removed, and the final call then settles on it as root.
            await NavigationService.NavigateAsync<HomePageViewModel>(parameters, null, true);
            INavigationUtils.RemoveAllPageExcludeLast();
            await NavigationService.GoBackToRootAsync();
        }

        protected virtual async Task GoBackTopWithNoStack(INavigationParameters parameters = null)
        {
            // Local settings are cleared and expiry is checked before popping to the root page, so
            // the root page sees the updated state.
            StatusService.ClearLocalSettings();
            StatusService.CheckExpiredSettings();
            await NavigationService.GoBackToRootAsync(parameters);
        }

        protected async Task NavigateToNoStack<TViewModel>(INavigationParameters parameters = null) where TViewModel : ViewModelBase
        {
            // The name is captured before navigating, because afterwards the current page is the
            // new one; that earlier page is then removed so going back skips it.
            var pageName = INavigationUtils.GetCurrentPageName();
            await NavigationService.NavigateAsync<TViewModel>(parameters, null, true);
            INavigationUtils.RemoveTargetPage(pageName);
        }


        protected async Task<byte[]> PickResizedImageDataAndClear(int maxWidthHeight = 600)
        {
            // PickImage yields null when the user cancels or a permission is denied, and in that
            // case this method also returns null.
            var selectedImage = await PickImage();
            if (selectedImage != null)
            {
                if (_imageCompressionService == null)
                {
                    _imageCompressionService = PrismApplicationBase.Current.Container.Resolve(typeof(IImageCompressionService)) as IImageCompressionService;
                }
                try
                {
                    using (var stream = selectedImage.GetStream())
                    {
                        // The whole stream is read into a buffer sized from its length; the
                        // extension is lowercased, so .JPG is passed to the compressor as .jpg.
                        var imageData = new byte[stream.Length];
                        await stream.ReadAsync(imageData, 0, (int)stream.Length);
                        var imageExt = Path.GetExtension(selectedImage.Path)?.ToLower();
                        return _imageCompressionService.GetResizedImageData(imageData, imageExt, maxWidthHeight);
                    }
                }
                finally
                {
                    // This runs whether compression succeeds or throws, and it clears every file
                    // in the image's directory, not just the picked one.
                    Logger.Log($"selected image Path = {selectedImage.Path} ", Models.Category.Debug);
                    var dirPath = Path.GetDirectoryName(selectedImage.Path);
                    DeleteFiles(dirPath);
                }
            }
            return null;
        }

        protected async Task<MediaFile> PickImage()
        {
            if (_photoPickerService == null)
            {
                _photoPickerService = PrismApplicationBase.Current.Container.Resolve(typeof(IPhotoPickerService)) as IPhotoPickerService;
            }
            if (_mediaAuthService == null)
            {
                _mediaAuthService = PrismApplicationBase.Current.Container.Resolve(typeof(IMediaAuthService)) as IMediaAuthService;
            }
            var shootPicture = ResourceUtils.GetResx("COMMON_ItemCapturePhoto");
            var selectPicture = ResourceUtils.GetResx("COMMON_ItemPickPhoto");
            // The returned text is compared with the two localized item labels; cancelling or
            // dismissing the sheet matches neither, so selectedImage stays null.
            var action = await PageDialogService.DisplayActionSheetAsync(null, ResourceUtils.GetResx("COMMON_ButtonCancel"), null, shootPicture, selectPicture);
            MediaFile selectedImage = null;
            if (shootPicture.Equals(action))
            {
                // Capturing needs both camera and write-storage permission, and each denial shows
                // its own alert and returns null.
                if (await _mediaAuthService.CheckAndRequestCameraPermission())
                {
                    if (await _mediaAuthService.CheckAndRequestWriteStoragePermission())
                    {
                        selectedImage = await _photoPickerService.CapturePhotoAsync();
                    }
                    else
                    {
                        await PageDialogService.DisplayAlertAsync(ResourceUtils.GetResx("APP_ErrorTitle9"), ResourceUtils.GetResx("APP_ErrorMedia1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                    }
                }
                else
                {
                    await PageDialogService.DisplayAlertAsync(ResourceUtils.GetResx("APP_ErrorTitle3"), ResourceUtils.GetResx("APP_ErrorCamera"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            }
            else if (selectPicture.Equals(action))
            {
                // Picking from the gallery needs only read-storage permission.
                if (await _mediaAuthService.CheckAndRequestReadStoragePermission())
                {
                    selectedImage = await _photoPickerService.PickPhotoAsync();
                }
                else
                {
                    await PageDialogService.DisplayAlertAsync(ResourceUtils.GetResx("APP_ErrorTitle9"), ResourceUtils.GetResx("APP_ErrorMedia1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            }
            return selectedImage;
        }

        /// <summary>
        /// Returns true only if the directory exists and every file deletion succeeds. Any
        /// exception is logged and yields false, though files deleted before it stay deleted.
        /// </summary>
        protected bool DeleteFiles(string dirPath)
        {
            var result = false;
            try
            {
                if (Directory.Exists(dirPath))
                {
                    // Only files directly in the directory are deleted; subdirectories and their
                    // contents are left alone.
                    Directory.EnumerateFiles(dirPath).ToList().ForEach(File.Delete);
                    result = true;
                    Logger.Log($"deleted.", Models.Category.Debug);
                }
                else
                {
                    Logger.Log($"directory is not exist.", Models.Category.Debug);
                }
            }
            catch (Exception x)
            {
                Logger.Log(x.Message, Models.Category.Exception);
            }
            return result;
        }

        /// <summary>
        /// With reset true the bar goes back to MainColor; otherwise it switches to EZMainColor.
        /// </summary>
        protected void SwitchTopBarColor(bool reset = false)
        {
            if (reset)
            {
                UpdateTopBarColor(_mainColor);
            }
            else
            {
                UpdateTopBarColor(_ezMainColor);
            }
        }

        private void UpdateTopBarColor(Color updateColor)
        {
            // Nothing happens unless the main page is a NavigationPage.
            if(Application.Current.MainPage is NavigationPage navigationPage)
            {
                // When the color is unchanged, both the bar update and the status bar call are
                // skipped.
                if(updateColor != navigationPage.BarBackgroundColor)
                {
                    navigationPage.BarBackgroundColor = updateColor;
                    if (_assemblyService == null)
                    {
                        _assemblyService = PrismApplicationBase.Current.Container.Resolve(typeof(IAssemblyService)) as IAssemblyService;
                    }
                    // The status bar is updated along with the navigation bar so the two colors
                    // stay matched.
                    _assemblyService.SetStatusBarColor(updateColor);

                }

            }
        }
    }
}
