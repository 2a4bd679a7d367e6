/*
 * Pairs an in/out record with its image data as reactive properties. The service-backed
 * constructor fetches the image for each record assigned to InoutView and exposes the latest
 * result as ImageData. The other constructor takes image data already in hand and fetches nothing.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Prism;
using Prism.Mvvm;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Models
{
    public class VehicleInfoModel : BindableBase
    {
        private readonly IInOutService _inOutService;
        /// <summary>
        /// Retry count and delay used by OnErrorRetry in the ImageData pipeline.
        /// </summary>
        private static readonly int _RETRY_COUNT = 3;
        private static readonly int _RETRY_SECOND = 5;
        private static ILoggerService Logger { get; } = (ILoggerService)PrismApplicationBase.Current.Container.Resolve(typeof(ILoggerService));

        public VehicleInfoModel(InOutViewModel inOutView, IInOutService inOutService)
        {
            InoutView = new ReactivePropertySlim<InOutViewModel>(inOutView);
            // Must be set before ImageData is built. ToReactiveProperty subscribes at once and
            // ReactivePropertySlim replays its current value, so the first fetch through
            // GetImageRequest starts inside this constructor.
            _inOutService = inOutService;

            // Each new InOutViewModel triggers an image fetch and drops the one still pending. On
            // error it logs and resubscribes up to 3 times, 5 seconds apart.
            ImageData = InoutView
                .Select(x => Observable.FromAsync(() => GetImageRequest(x.Key)))
                .Switch()
                .OnErrorRetry((Exception ex) => { Logger.Log($"Key = {InoutView.Value.Key}, ERROR = {ex}", Category.Debug); },
                _RETRY_COUNT, TimeSpan.FromSeconds(_RETRY_SECOND))
                .ToReactiveProperty();
        }

        /// <summary>
        /// No service is stored here, so ImageData never refetches when InoutView changes, and
        /// GetImageRequest must not be called on such an instance.
        /// </summary>
        public VehicleInfoModel(InOutViewModel inOutView, string imageData)
        {
            InoutView = new ReactivePropertySlim<InOutViewModel>(inOutView);
            ImageData = new ReactiveProperty<string>(imageData);
        }

        /// <summary>
        /// 画像データ
        /// </summary>
        public ReactiveProperty<string> ImageData { get; private set; }

        /// <summary>
        /// 入出庫情報
        /// </summary>
        public ReactivePropertySlim<InOutViewModel> InoutView { get; set; }

        /// <summary>
        /// 画像を取得するAPIを呼び出します
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<string> GetImageRequest(string key)
            => (await _inOutService.GetImage(key)).Data;
    }

}
