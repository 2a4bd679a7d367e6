/*
 * Holds the licence-plate entry form: four validated text fields plus an optional photo, whose
 * bytes are the same ones returned to the previous page. Validation results feed CompleteInput,
 * and any typed text feeds Input; both, with whether a photo is present, decide when
 * CompleteCommand is enabled. TakeImageCommand and TapImageCommand set and clear Image and
 * _imageData together, so the preview and the bytes sent back stay in step. OnNavigatedTo refills
 * the form from the same two parameter keys that CompleteCommand writes, so a later visit resumes
 * the earlier entry.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Helpers;
using BelriTro.Services;
using BelriTroApiModels.Models.ReqestModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// ナンバーの入力フォーム
    /// </summary>
    public class LicensePlateInputPageViewModel : ApiViewModelBase
    {
        /// <summary>
        /// Resized photo bytes. Written only together with Image, sent back by CompleteCommand, and
        /// reloaded in OnNavigatedTo.
        /// </summary>
        byte[] _imageData;

        #region プロパティの実装

        /// <summary>
        /// 地域
        /// </summary>
        [Required]
        [MaxLength(10)]
        public ReactiveProperty<string> Place { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 分類番号
        /// </summary>
        [Required]
        [MaxLength(3)]
        [RegularExpression("^[A-Z0-9]+$", ErrorMessage = "使用できるのは半角英大文字と半角数字のみです")]
        public ReactiveProperty<string> ClassNumber { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// かな
        /// </summary>
        [Required]
        public ReactiveProperty<string> Kana { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ナンバープレートの番号部分
        /// </summary>
        [Required]
        [MaxLength(4)]
        [RegularExpression("^[0-9]+$", ErrorMessage = "入力できるのは数字のみです。")]
        public ReactiveProperty<string> Number { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ナンバープレートの画像
        /// </summary>
        public ReactivePropertySlim<ImageSource> Image { get; } = new ReactivePropertySlim<ImageSource>();

        /// <summary>
        /// 入力が完了しているかフラグ
        /// </summary>
        /// <value>完了している場合<see langword="true"/>、違う場合は<see langword="false"/></value>
        public ReadOnlyReactivePropertySlim<bool> CompleteInput { get; }

        /// <summary>
        /// 入力しているかフラグ、ページを移動するフラグ
        /// </summary>
        /// <value>入力している場合<see langword="true"/>、空白の場合は<see langword="false"/></value>
        public ReadOnlyReactivePropertySlim<bool> Input { get; }

        /// <summary>
        /// 画像を選択するボタンはタップされた時のコマンド
        /// </summary>
        public AsyncReactiveCommand TakeImageCommand { get; }

        /// <summary>
        /// 画像をタップされた時のコマンド
        /// 画像を削除して画像をタップされた時にタップ可能になる
        /// </summary>
        public AsyncReactiveCommand TapImageCommand { get; } = new AsyncReactiveCommand();

        /// <summary>
        /// 入力完了ボタンがタップされた時のコマンド
        /// </summary>
        public AsyncReactiveCommand CompleteCommand { get; } = new AsyncReactiveCommand();
        #endregion

        #region 初期化処理


        public LicensePlateInputPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService) : base(navigationService, pageDialogService, apiService)
        {
            // Makes each property check its own data-annotation attributes (Required, MaxLength,
            // RegularExpression), so ObserveHasErrors reflects them as the value changes.
            this.Place.SetValidateAttribute(() => Place);
            this.ClassNumber.SetValidateAttribute(() => ClassNumber);
            this.Kana.SetValidateAttribute(() => Kana);
            this.Number.SetValidateAttribute(() => Number);

            //Inputの確認ロジック
            CompleteInput = new List<IObservable<bool>>
            {
                Place.ObserveHasErrors,
                ClassNumber.ObserveHasErrors,
                Kana.ObserveHasErrors,
                Number.ObserveHasErrors
                
            }.CombineLatestValuesAreAllFalse()
            .ToReadOnlyReactivePropertySlim();
            // 入力状態フラグ
            Input = Observable.CombineLatest(Place, ClassNumber, Kana, Number,
                                            (a, b, c, d) => a + b + c + d)
                              .Select(x => string.IsNullOrEmpty(x) == false)
                              .ToReadOnlyReactivePropertySlim();

            //入力完了ロジック
            CompleteCommand = Observable.CombineLatest(
                Image.Select(x => x is not null),   //Image
                Input,                              //Input
                CompleteInput,                      //CompleteInput
                (imageSelect, someInput, inputComplete) =>
                {
                    // The command is enabled when all four fields are valid, or when a photo is
                    // chosen and every field is empty. With a photo, Place "品川" and the other
                    // fields empty, inputComplete is false and someInput is true, so the command
                    // stays disabled.
                    bool result = false;

                    if (inputComplete)
                        result = true;
                    else if (imageSelect && someInput == false)
                        result = true;
                    return result;
                })
                .ToAsyncReactiveCommand();

            CompleteCommand.Subscribe(async () =>
            {
                var parameters = new NavigationParameters();
                // Collects the non-empty field values only to learn whether anything was typed;
                // the model below still carries all four values as they stand.
                var list = new string[] { Place.Value, ClassNumber.Value, Kana.Value, Number.Value }
                .Where(x => string.IsNullOrEmpty(x) is false)
                 .ToList();
                LicensePlateReqestModel licensePlateReqestModel = null;
                if (list.Count > 0)
                {
                    licensePlateReqestModel = new LicensePlateReqestModel
                    {
                        Place = Place.Value,
                        ClassNumber = ClassNumber.Value,
                        Kana = Kana.Value,
                        Number = Number.Value
                    };
                }
                else
                {
                    // With no text at all, an empty model is still sent, so the receiving page
                    // always gets a model object under this key.
                    licensePlateReqestModel = new LicensePlateReqestModel();
                }

                // An empty array stands for "no photo", so the receiver always gets a byte array;
                // OnNavigatedTo treats length 0 as no image.
                parameters.Add("licensePlateImage", _imageData ?? new byte[0]);
                parameters.Add("licensePlateModel", licensePlateReqestModel);

                await navigationService.GoBackAsync(parameters);
            });

            //ナンバーの突合の写真を選択するコマンドの作成
            TakeImageCommand = Image
                .Select(x => x is null)
                .ToAsyncReactiveCommand();
            // The command is enabled only while Image is null, so a photo must be removed through
            // TapImageCommand before another can be picked.
            TakeImageCommand.Subscribe(async () =>
            {
                // A null result means nothing usable came back, and the current state is kept.
                var resizedImageData = await PickResizedImageDataAndClear(600);
                if (resizedImageData != null)
                {
                    // The factory opens a fresh stream over the same bytes each time the image
                    // source is read.
                    this.Image.Value = ImageSource.FromStream(() => new MemoryStream(resizedImageData));
                    _imageData = resizedImageData;
                }
            });

            //ナンバ―の突合の写真を削除するコマンドの作成
            TapImageCommand.Subscribe(async () =>
            {
                // Only a Yes answer clears the photo. Clearing Image re-enables TakeImageCommand
                // and removes the photo-only way of enabling CompleteCommand.
                var confirmation = await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("APP_ConfirmationMessageImage1"), ResourceUtils.GetResx("COMMON_ButtonYes"), ResourceUtils.GetResx("COMMON_ButtonNo"));
                if (confirmation)
                {
                    this.Image.Value = null;
                    this._imageData = null;
                }
            });

        }


        #endregion

        #region ページ移動の実装

        /// <summary>
        /// ページ移動した時に実行される
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Restores state passed back by an earlier visit using the same keys that
            // CompleteCommand writes; an empty array stands for "no photo" and shows none.
            _imageData = parameters.GetValue<byte[]>("licensePlateImage");
            // Skips both a missing value and the empty array written when no photo was taken.
            if (_imageData?.Length > 0)
            {
                this.Image.Value = ImageSource.FromStream(() => new MemoryStream(_imageData));
            }
            var model = parameters.GetValue<LicensePlateReqestModel>("licensePlateModel");

            // The model is absent on a first visit, and the fields then stay empty.
            if (model != null)
            {
                // Each assignment re-runs validation, so CompleteInput and Input update to match
                // the restored entry.
                Place.Value = model.Place;
                Number.Value = model.Number;
                Kana.Value = model.Kana;
                ClassNumber.Value = model.ClassNumber;
            }

        }
        #endregion
    }
}
