/*
 * Wraps one unpaid parking charge as bindable reactive state: the charge, its license plate image,
 * whether the user consents to include it in the payment, and the ZenroRia flag. The first
 * constructor builds every property from the given values and wires the toggle command. The second
 * constructor runs the first with no image, then replaces ImageData with a property that loads the
 * image from the charge's plate key through IInOutService.
 */
using System.Reactive.Linq;
using Prism.Mvvm;
using Reactive.Bindings;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Models
{
    /// <summary>
    /// 未精算の駐車料金明細
    /// </summary>
    public class UnpaidDataModel : BindableBase
    {
        public UnpaidDataModel(UnpaidDataViewModelV6 unpaidData, string imageData, bool consentStatus = true, bool zenroRia = false)
        {
            UnpaidData = new ReactivePropertySlim<UnpaidDataViewModelV6>(unpaidData);
            ImageData = new ReactiveProperty<string>(imageData);
            ConsentStatus = new ReactivePropertySlim<bool>(consentStatus);
            ZenroRia = new ReactivePropertySlim<bool>(zenroRia);
            // Each run of the command flips consent, so true becomes false after one tap and true
            // again after two.
            ChangeStatusCommand.Subscribe(() => ConsentStatus.Value = !ConsentStatus.Value);
        }

        /// <summary>
        /// 画像はナンバープレートのURLから取得します
        /// </summary>
        public UnpaidDataModel(UnpaidDataViewModelV6 unpaidData, IInOutService inOutService, bool consentStatus, bool zenroRia)
            : this(unpaidData, (string)null, consentStatus, zenroRia)
        {
            // Each new UnpaidData value starts a fetch, and the result's Data becomes the image,
            // or null when the service returns null. The ImageData built by the chained
            // constructor is replaced here.
            ImageData = UnpaidData
                .SelectMany(async x => (await inOutService.GetImageByUrl(x.LicensePlate.S3Key))?.Data)
                .ToReactiveProperty();
        }

        /// <summary>
        /// 未精算の明細
        /// </summary>
        public ReactivePropertySlim<UnpaidDataViewModelV6> UnpaidData { get; }

        /// <summary>
        /// ナンバープレートの画像データ
        /// </summary>
        public ReactiveProperty<string> ImageData { get; private set; }

        /// <summary>
        /// 精算に含めるか（同意）
        /// </summary>
        public ReactivePropertySlim<bool> ConsentStatus { get; set; }

        /// <summary>
        /// EZPark連携しているか
        /// </summary>
        public ReactivePropertySlim<bool> ZenroRia { get; }

        /// <summary>
        /// 同意と不同意を切り替えます
        /// </summary>
        public ReactiveCommand ChangeStatusCommand { get; } = new ReactiveCommand();
    }
}
