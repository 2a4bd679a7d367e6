/*
 * Holds the app's shared runtime state and keeps part of it in SecureStorage. That state covers
 * local settings, the login flag, the search and login-attempt counters with their daily expiry
 * dates, the auth token, and the last seen push history ID. LoadSetting reads each stored key and
 * overwrites a property only when a value is present. SaveSetting writes the values back, removes
 * keys whose value is null, and stores the token only while the user is logged in.
 * CheckExpiredSettings resets a counter to its AppSettings default whenever its expiry date is
 * missing or is not today.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Mvvm;
using Reactive.Bindings;
using BelriTro.Common;
using BelriTro.Models;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using BelriTroApiModels.Models.ViewModels;
using Newtonsoft.Json;

namespace BelriTro.Services
{
    /// <summary>
    /// 使用状況のサービス
    /// </summary>
    public class StatusService : BindableBase, IStatusService
    {
        /// <summary>リソースのキー</summary>
        internal class Keys
        {
            /// <summary>
            /// Each constant equals its own name and is used as a SecureStorage key by LoadSetting,
            /// SaveSetting and the list of account keys.
            /// </summary>
            public const string SearchableCountExpiryDate = nameof(SearchableCountExpiryDate);
            public const string SearchableCount = nameof(SearchableCount);
            public const string LoginTryableCountExpiryDate = nameof(LoginTryableCountExpiryDate);
            public const string LoginTryableCount = nameof(LoginTryableCount);
            public const string Authorization = nameof(Authorization);
            public const string PushNotificationId = nameof(PushNotificationId);
        }

        private readonly ILoggerService _loggerService;
        private bool _hasInformationIcon;

        /// <summary>
        /// ClearLocalSettings assigns a new LocalSettingsModel and the constructor calls it, so
        /// Value is not null after construction.
        /// </summary>
        public ReactiveProperty<LocalSettingsModel> LocalSetting { get; } = new ReactiveProperty<LocalSettingsModel>();

        /// <summary>ログイン済みか</summary>
        public ReactivePropertySlim<bool> AfterLogin { get; } = new ReactivePropertySlim<bool>(false);

        /// <summary>EZPark連携しているか</summary>
        public ReactivePropertySlim<bool> IsZenroRia { get; } = new ReactivePropertySlim<bool>(false);

        /// <summary>決済期限</summary>
        public DeviceTimer PaymentTimer { get; set; }

        /// <summary>検索カウント回数</summary>
        public ReactiveProperty<int> SearchableCount { get; set; } = new ReactiveProperty<int>();

        /// <summary>検索カウント回数の有効期限</summary>
        public DateTime? SearchableCountExpiryDate { get; set; }

        /// <summary>ログイン試行回数</summary>
        public ReactiveProperty<int> LoginTryableCount { get; set; } = new ReactiveProperty<int>();

        /// <summary>ログイン試行回数の有効期限</summary>
        public DateTime? LoginTryableCountExpiryDate { get; set; }

        /// <summary>
        /// Latest push history ID recorded on this device. SetLatestNotificationId treats 0 as a
        /// missing value.
        /// </summary>
        public ReactiveProperty<ulong> LocalLatestPushHistoryId { get; set; } = new ReactiveProperty<ulong>();

        /// <summary>認証トークン</summary>
        public TokenResponse Authorization { get; set; }

        /// <summary>未読の通知(true:未読がある)</summary>
        public bool HasUnreadNotification
        {
            get { return _hasInformationIcon; }
            // This is a plain field assignment, so no change notification is raised even though
            // the class derives from BindableBase.
            set { _hasInformationIcon = value; }
        }

        /// <summary>認可情報をクリアする対象キーのリスト</summary>
        private readonly IList<string> _DELETABLE_SECURE_KEYS = new List<string>()
        {
            Keys.LoginTryableCountExpiryDate,
            Keys.LoginTryableCount,
            Keys.Authorization,
            Keys.PushNotificationId
        }.AsReadOnly();

        public StatusService(ILoggerService loggerService)
        {
            _loggerService = loggerService;

            // Gives LocalSetting a fresh model before any caller reads it. PaymentTimer is still
            // null at this point, so nothing is stopped.
            ClearLocalSettings();
        }

        /// <summary>
        /// 期限切れの設定リセットします
        /// </summary>
        public void CheckExpiredSettings()
        {
            // 検索カウント回数
            if (SearchableCountExpiryDate?.Date != DateTime.Today)
            {
                // A null expiry makes the ?. expression null, which differs from today, so a
                // counter that was never set is reset too. A date of yesterday also resets, and a
                // date of today keeps the current count.
                SearchableCountExpiryDate = null;
                // The reset value comes from AppSettings, and the expiry stays null here.
                SearchableCount.Value = AppSettings.Instance.SearchableCount;
            }

            // ログイン試行回数
            if (LoginTryableCountExpiryDate?.Date != DateTime.Today)
            {
                LoginTryableCountExpiryDate = null;
                LoginTryableCount.Value = AppSettings.Instance.LoginTryableCount;
            }
        }

        /// <summary>
        /// 認可以外の設定クリア
        /// </summary>
        public void ClearLocalSettings()
        {
            // Stops any running payment timer before the reset. The null-conditional handles a
            // timer that was never assigned.
            PaymentTimer?.Stop();
            LocalSetting.Value = new LocalSettingsModel();
            IsZenroRia.Value = false;
        }

        /// <summary>
        /// 認可設定をクリア
        /// </summary>
        public void ClearAccountSettings()
        {
            try
            {
                // Only the login-attempt keys, the token and the push ID are removed, so the
                // search count and its expiry stay stored after an account clear.
                _DELETABLE_SECURE_KEYS.ForEach(x => SecureStorage.Remove(x));

                // The push ID and login flag are reset only if every removal succeeds, because an
                // exception skips these lines and is only logged.
                LocalLatestPushHistoryId.Value = 0;
                AfterLogin.Value = false;
            }
            catch (Exception ex)
            {
                _loggerService.Log(ex.ToString());
            }
        }

        /// <summary>
        /// 認可（トークン）更新
        /// </summary>
        /// <param name="token"></param>
        public void UpdateAuthorization(IApiService apiService, TokenResponse token)
        {
            // The API client receives the raw token string first, and a null token clears it,
            // which is how RemoveAuthorization signs out the client.
            apiService.UpdateToken(token?.Token);
            Authorization = token;
        }

        /// <summary>
        /// 認可（トークン）を削除
        /// </summary>
        public async void RemoveAuthorization(IApiService apiService)
        {
            // Because the method is async void, callers cannot await it. The in-memory token is
            // cleared synchronously before the stored copy is removed.
            UpdateAuthorization(apiService, null);
            try
            {
                // Passing null makes SaveSecureStorage remove the Authorization key rather than
                // store an empty value.
                await SaveSecureStorage(Keys.Authorization, null);
            }
            catch (Exception ex)
            {
                _loggerService.Log(ex.ToString());
            }
        }

        /// <summary>
        /// 設定のロード
        /// </summary>
        /// <returns></returns>
        public async Task LoadSetting()
        {
            try
            {
                // 検索カウント回数の有効期限
                var seachableCountExpiryDate = await SecureStorage.GetAsync(Keys.SearchableCountExpiryDate);
                if (seachableCountExpiryDate != null)
                {
                    // SaveSecureStorage stores dates as JSON, so they are read back through
                    // JsonConvert.
                    SearchableCountExpiryDate = JsonConvert.DeserializeObject<DateTime>(seachableCountExpiryDate);
                }

                // 検索カウント回数
                if (int.TryParse(await SecureStorage.GetAsync(Keys.SearchableCount), out int count))
                {
                    // A missing or non-numeric value leaves the count unchanged. Counts are stored
                    // as JSON numbers such as "5", which int.TryParse accepts.
                    SearchableCount.Value = count;
                }

                // ログイン試行回数の有効期限
                var loginTryableCountExpiryDate = await SecureStorage.GetAsync(Keys.LoginTryableCountExpiryDate);
                if (loginTryableCountExpiryDate != null)
                {
                    LoginTryableCountExpiryDate = JsonConvert.DeserializeObject<DateTime>(loginTryableCountExpiryDate);
                }

                // ログイン試行回数
                if (int.TryParse(await SecureStorage.GetAsync(Keys.LoginTryableCount), out int tryCount))
                {
                    LoginTryableCount.Value = tryCount;
                }

                // 認証
                var authorization = await SecureStorage.GetAsync(Keys.Authorization);
                if (authorization != null)
                {
                    // The stored token only replaces Authorization here and is not passed to any
                    // IApiService; UpdateAuthorization does that.
                    Authorization = JsonConvert.DeserializeObject<TokenResponse>(authorization);
                }

                // 通知
                var pushNotificationId = await SecureStorage.GetAsync(Keys.PushNotificationId);
                if (pushNotificationId != null)
                {
                    LocalLatestPushHistoryId.Value = JsonConvert.DeserializeObject<ulong>(pushNotificationId);
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the remaining reads, so the later keys keep their in-memory
                // values.
                _loggerService.Log(ex.ToString());
            }
        }

        /// <summary>
        /// 設定の保存
        /// </summary>
        /// <returns></returns>
        public async Task SaveSetting()
        {
            try
            {
                _loggerService.Log($"SaveSetting:Login = {AfterLogin.Value}");
                
                // 検索カウント回数の有効期限
                await SaveSecureStorage(Keys.SearchableCountExpiryDate, SearchableCountExpiryDate);
                
                // 検索カウント回数
                await SaveSecureStorage(Keys.SearchableCount, SearchableCount.Value);

                // ログイン試行回数の有効期限
                await SaveSecureStorage(Keys.LoginTryableCountExpiryDate, LoginTryableCountExpiryDate);
                
                // ログイン試行回数
                await SaveSecureStorage(Keys.LoginTryableCount, LoginTryableCount.Value);

                // 通知
                await SaveSecureStorage(Keys.PushNotificationId, LocalLatestPushHistoryId.Value);

                // While logged out, the stored token is neither written nor removed;
                // RemoveAuthorization or ClearAccountSettings handle removal.
                if (AfterLogin.Value)
                {
                    // 認証情報
                    await SaveSecureStorage(Keys.Authorization, Authorization);
                }
            }
            catch (Exception ex)
            {
                _loggerService.Log(ex.ToString());
            }
        }

        private async Task SaveSecureStorage(string key, object value)
        {
            if (value != null)
            {
                // Strings are stored as they are. Everything else, including int, ulong, DateTime
                // and TokenResponse, is stored as JSON so LoadSetting can deserialize it.
                var text = value is string ? value.ToString() : JsonConvert.SerializeObject(value);
                await SecureStorage.SetAsync(key, text);
            }
            else
            {
                // Null means delete, so clearing an expiry date removes its key, and LoadSetting
                // then leaves that property untouched.
                SecureStorage.Remove(key);
            }
        }

        /// <summary>
        /// 最新のPushHistoryIdを参照
        /// </summary>
        public void SetLatestNotificationId()
        {
            // A server-side latest ID of 0 means there is no history, so nothing can be unread.
            if (LocalSetting.Value.AccountInfo.LatestPushHistoryId == 0)
            {
                //未読の可能性は完全に無いと思われるので、既読にする
                HasUnreadNotification = false;
                return;
            }

            // This point is reached only when the server reports a nonzero ID but the local ID is
            // still 0.
            if (LocalLatestPushHistoryId.Value == 0)
            {
                //ローカル情報の保存に失敗していたので、未読にする
                HasUnreadNotification = true;
                return;
            }

            // Any difference counts as unread, not only a larger server ID: server 12 with local
            // 10 gives true, and equal IDs give false.
            HasUnreadNotification = LocalLatestPushHistoryId.Value != LocalSetting.Value.AccountInfo.LatestPushHistoryId;
        }
    }
}
