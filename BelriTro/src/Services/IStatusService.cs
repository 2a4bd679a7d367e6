/*
 * Declares the app's shared usage state: local settings, login state, the IsZenroRia flag, the
 * payment timer, and search and login attempt counters with their expiry dates. It also holds the
 * latest push history id and the current authorization. Its methods load and save the settings,
 * clear expired, local or account settings, and set or remove the authorization together with an
 * IApiService.
 */
using System;
using System.Threading.Tasks;
using Reactive.Bindings;
using BelriTro.Common;
using BelriTro.Models;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Services
{
    /// <summary>
    /// 使用状況のサービス
    /// </summary>
    public interface IStatusService
    {
        ReactiveProperty<LocalSettingsModel> LocalSetting { get; }
        ReactivePropertySlim<bool> AfterLogin { get; }
        ReactivePropertySlim<bool> IsZenroRia { get; }
        DeviceTimer PaymentTimer { get; set; }
        ReactiveProperty<int> SearchableCount { get; set; }
        DateTime? SearchableCountExpiryDate { get; set; }
        ReactiveProperty<int> LoginTryableCount { get; set; }
        DateTime? LoginTryableCountExpiryDate { get; set; }
        ReactiveProperty<ulong> LocalLatestPushHistoryId { get; set; }
        TokenResponse Authorization { get; set; }
        bool HasUnreadNotification { get; set; }
        void CheckExpiredSettings();
        void ClearLocalSettings();
        void ClearAccountSettings();
        void UpdateAuthorization(IApiService apiService, TokenResponse token);
        void RemoveAuthorization(IApiService apiService);
        Task LoadSetting();
        Task SaveSetting();
        void SetLatestNotificationId();
    }
}
