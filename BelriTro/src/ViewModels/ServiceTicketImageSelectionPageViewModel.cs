/*
 * Manages up to five service ticket photos, with a byte array per slot for the data and a matching
 * image property to show it. Taking a photo fills the first empty slot, and tapping a photo
 * removes it after confirmation. Completing returns all five slots, with empty ones as null, to
 * the previous page. Photos passed in on navigation are loaded into the slots in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Helpers;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// お問い合わせに添付するサービス券の写真（5枚まで）の選択
    /// </summary>
    public class ServiceTicketImageSelectionPageViewModel : ViewModelBase
    {
        /// <summary>
        /// 写真のデータ（空き枠はnull）
        /// </summary>
        private readonly byte[][] _imageData = new byte[5][];
        /// <summary>
        /// Holds Image1 to Image5 in slot order, so the same index in this array and in _imageData
        /// names the same slot.
        /// </summary>
        private readonly ReactivePropertySlim<ImageSource>[] _images;

        public ReactivePropertySlim<ImageSource> Image1 { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<ImageSource> Image2 { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<ImageSource> Image3 { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<ImageSource> Image4 { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<ImageSource> Image5 { get; } = new ReactivePropertySlim<ImageSource>();

        /// <summary>
        /// 写真が1枚も無いか
        /// </summary>
        public ReadOnlyReactivePropertySlim<bool> InitMode { get; }

        /// <summary>
        /// 5枚とも写真があるか
        /// </summary>
        public ReadOnlyReactivePropertySlim<bool> FullImage { get; }

        /// <summary>
        /// 写真を撮影・選択するボタンのコマンド（空き枠がある時のみ）
        /// </summary>
        public AsyncReactiveCommand TakeServiceTicketCommand { get; }

        /// <summary>
        /// 写真をタップした時のコマンド（確認して削除）
        /// </summary>
        public AsyncReactiveCommand<string> TapImageCommand { get; } = new AsyncReactiveCommand<string>();

        /// <summary>
        /// 登録ボタンのコマンド（写真を前の画面へ返す）
        /// </summary>
        public AsyncReactiveCommand CompleteCommand { get; } = new AsyncReactiveCommand();

        public ServiceTicketImageSelectionPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
            : base(navigationService, pageDialogService)
        {
            _images = new[] { Image1, Image2, Image3, Image4, Image5 };
            // True only while every slot's image is null. With photos in slots 1 and 3, both
            // InitMode and FullImage are false.
            InitMode = _images.Select(x => x.Select(image => image == null)).CombineLatestValuesAreAllTrue().ToReadOnlyReactivePropertySlim();
            FullImage = _images.Select(x => x.Select(image => image != null)).CombineLatestValuesAreAllTrue().ToReadOnlyReactivePropertySlim();

            TakeServiceTicketCommand = FullImage.Select(x => !x).ToAsyncReactiveCommand();
            TakeServiceTicketCommand.Subscribe(async () =>
            {
                // A null result from the picker helper leaves all slots unchanged.
                var resizedImageData = await PickResizedImageDataAndClear(600);
                if (resizedImageData != null)
                {
                    // The photo goes into the first slot whose data is null. For example, with
                    // slots 1 and 2 filled, it lands at index 2.
                    SetImage(Array.IndexOf(_imageData, null), resizedImageData);
                }
            });

            TapImageCommand.Subscribe(async x =>
            {
                var confirmation = await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("APP_ConfirmationMessageImage1"), ResourceUtils.GetResx("COMMON_ButtonYes"), ResourceUtils.GetResx("COMMON_ButtonNo"));
                // Removal clears the slot in place with no shifting. For example, "image3" clears
                // index 2, and the next photo refills it before any later empty slot.
                if (confirmation)
                {
                    // The parameter is "image1" to "image5".
                    SetImage(int.Parse(x.Substring("image".Length)) - 1, null);
                }
            });

            CompleteCommand.Subscribe(async () =>
            {
                // The whole five-element array goes back with its nulls, so slot positions are
                // kept.
                var parameters = new NavigationParameters
                {
                    { "imageList", _imageData.ToList() },
                };
                await NavigationService.GoBackAsync(parameters);
            });
        }

        /// <summary>
        /// 前の画面で選択済みの写真を表示します
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing list gives a count of 0 and loads nothing. A list longer than five is cut
            // to its first five, and its null entries leave those slots empty.
            var imageList = parameters.GetValue<List<byte[]>>("imageList");
            for (var i = 0; i < Math.Min(imageList?.Count ?? 0, _imageData.Length); i++)
            {
                SetImage(i, imageList[i]);
            }
        }

        private void SetImage(int index, byte[] data)
        {
            _imageData[index] = data;
            // The stream factory opens a new MemoryStream over the same bytes each time the source
            // is read. A null data value clears the shown image.
            _images[index].Value = data != null ? ImageSource.FromStream(() => new MemoryStream(data)) : null;
        }
    }
}
