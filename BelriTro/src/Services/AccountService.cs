/*
 * Account-related server calls for the app, each built the same way: a path from UriHelper, one
 * request through the injected IApiService, and the reply reduced to a nullable bool, an id or a
 * model. Calls that receive a TokenResponse pass it, with the same IApiService, to
 * _statusService.UpdateAuthorization. Several methods read or replace parts of
 * _statusService.LocalSetting.Value.AccountInfo, so that cached object is shared state.
 * RegisterVehicle and SendChangeMailConfirmCode dereference AccountInfo without a null check, so
 * it must already be set, for example by RetrieveAccountInfo. Only ConfirmAuthorization and
 * RefreshToken persist settings through SaveSetting.
 */
using BelriTro.Helpers;
using BelriTroApiModels.Models.CommonModels;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BelriTro.Services
{
    public class AccountService : IAccountService
    {
        /// <summary>
        /// Every request in this class goes through this service; it is also the object handed to
        /// UpdateAuthorization.
        /// </summary>
        private readonly IApiService _apiService;
        /// <summary>
        /// Holds the authorization and the cached local settings that the methods below read and
        /// overwrite.
        /// </summary>
        private readonly IStatusService _statusService;

        public AccountService( IApiService apiService, IStatusService statusService)
        {
            _apiService = apiService;
            _statusService = statusService;
        }

        //会員情報登録(メール認証完了して初めて会員情報登録できる)
        public async Task<bool?> RegisterAccount(VerifyConfirmMailV3ReqestModel reqestModel)
        {
            // Returns false only when the reply deserializes to null. With the ApiService
            // implementation, error statuses throw from PostAsync instead, and those exceptions
            // reach the caller.
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_VERIFYCONFIRMAIL);
            var tokenResponse = await _apiService.PostAsync<VerifyConfirmMailV3ReqestModel, TokenResponse>(path, reqestModel);
            if (tokenResponse != null)
            {
                _statusService.UpdateAuthorization(_apiService, tokenResponse);
                return true;
            }
            return false;
        }

        //ログイン出来たら会員情報の取得も行う
        public async Task<bool?> ConfirmAuthorization()
        {
            // The login counter and AfterLogin flag change only when the account fetch returns
            // true. They are set before SaveSetting so that the saved settings include them.
            var result = await RetrieveAccountInfo();
            if (result == true)
            {
                _statusService.LoginTryableCount.Value = AppSettings.Instance.LoginTryableCount;
                _statusService.AfterLogin.Value = true;
                await _statusService.SaveSetting();
            }
            return result;
        }

        //会員情報取得
        public async Task<bool?> RetrieveAccountInfo()
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_GET);
            var result = await _apiService.GetAsync<AccountInfoV2>(path);
            if (result != null)
            {
                // Replaces the whole cached AccountInfo object, so later edits such as
                // RegisterVehicle apply to this new instance.
                _statusService.LocalSetting.Value.AccountInfo = result;
                return true;
            }
            return false;
        }

        //会員情報削除
        public async Task<bool?> RemoveAccount()
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT);
            // Asking for HttpResponseMessage lets the status code decide the result; a null
            // message counts as failure.
            var message = await _apiService.DeleteAsync<System.Net.Http.HttpResponseMessage>(path);
            if (message != null)
            {
                return message.IsSuccessStatusCode;
            }
            return false;
        }

        //車両登録
        public async Task<bool?> RegisterVehicle(LicensePlateReqestModel reqestModel)
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_VEHICLE);
            var result = await _apiService.PostAsync<LicensePlateReqestModel, LicensePlate>(path, reqestModel);

            if (result != null)
            {
                // The cached plate list becomes a one-element array holding only the newly
                // registered plate, dropping any plates cached before.
                _statusService.LocalSetting.Value.AccountInfo.LicensePlates = new LicensePlateViewModel[] { result.ToViewModel() };
                return true;
            }
            return false;
        }

        //車両情報削除
        public async Task<bool?> RemoveVehicle(long vehicleID)
        {
            // IDs of zero or below return false without a request. For vehicleID 12 the request
            // goes to the ACCOUNT_VEHICLE path followed by "/12".
            if (vehicleID > 0)
            {
                string path = UriHelper.GetUri(UriHelper.ACCOUNT_VEHICLE);
                path = $"{path}/{vehicleID}";

                var message = await _apiService.DeleteAsync<System.Net.Http.HttpResponseMessage>(path);
                if (message != null)
                {
                    return message.IsSuccessStatusCode;
                }
            }
            return false;
        }

        /// <summary>
        /// アクセストークン発行
        /// </summary>
        /// <param name="id">ID（メールアドレス）</param>
        /// <param name="password">パスワード（電話番号）</param>
        /// <returns>成否</returns>
        public async Task<bool?> IssueToken(string id, string password)
        {
            var requestModel = new TokenReqestModel
            {
                Username = id,
                Password = password
            };

            string path = UriHelper.GetUri(UriHelper.ACCOUNT_TOKEN);
            // Only AuthenticationException, which ApiService raises for 401, is turned into false;
            // other server or network errors propagate to the caller.
            try
            {
                var tokenResponse = await _apiService.PostAsync<TokenReqestModel, TokenResponse>(path, requestModel);
                if (tokenResponse != null)
                {
                    _statusService.UpdateAuthorization(_apiService, tokenResponse);
                    return true;
                }
                return false;
            }
            catch (Models.AuthenticationException)
            {
                return false;
            }
        }

        public async Task<bool?> IssueTemporaryToken()
        {
            // Uses the fixed credentials from AppSettings instead of user input, with the same
            // storage and 401 handling as IssueToken.
            return await IssueToken(AppSettings.Instance.TokenUserName, AppSettings.Instance.TokenPassword);
        }

        /// <summary>
        /// アクセストークン再発行
        /// </summary>
        /// <returns>成否</returns>
        public async Task<bool> RefreshToken()
        {
            // If there is no authorization or its refresh token is null, this returns false
            // without a request. The refresh token goes in the URI and the POST has no body.
            // Unlike IssueToken, a 401 is not caught here.
            if (_statusService.Authorization?.RefreshToken is string refreshToken)
            {
                string path = UriHelper.CreateRefreshTokenApiUri(refreshToken);
                var tokenResponse = await _apiService.PostAsync<TokenResponse>(path);
                if (tokenResponse != null)
                {
                    _statusService.UpdateAuthorization(_apiService, tokenResponse);
                    await _statusService.SaveSetting();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// アプリ最新バージョンチェック
        /// </summary>
        /// <returns>true:最新 false:旧</returns>
        public async Task<bool?> CheckLatestVersion()
        {
            var path = UriHelper.GetUri(UriHelper.ACCOUNT_GETVERSION);
            var versionResponse = await _apiService.GetAsync<VersionResponse>(path);
            // No version response gives null, as the other calls here do; a version string that
            // Version cannot parse throws.
            if (versionResponse == null)
            {
                return null;
            }
            // AppInfo.VersionString is the installed app's version, compared against the server's
            // latest.
            return IsLatestAppVersion(AppInfo.VersionString, versionResponse.Version);
        }

        /// <summary>
        /// アプリバージョンが最新かチェックする
        /// </summary>
        /// <param name="appVersion">アプリバージョン</param>
        /// <param name="latestVersion">最新バージョン</param>
        /// <returns>trueで最新 falseで古い</returns>
        private bool IsLatestAppVersion(string appVersion,string latestVersion)
        {
            // System.Version compares component by component: "1.2.10" against "1.2.9" gives true,
            // because 10 > 9. A missing component counts as lower, so "1.2" against "1.2.0" gives
            // false. An app newer than the server's value also returns true.
            var appVerInfo = new Version(appVersion);
            var latestVerInfo = new Version(latestVersion);
            return appVerInfo.CompareTo(latestVerInfo) >= 0;
        }

        /// <summary>
        /// 会員認証コード送信
        /// </summary>
        /// <param name="reqestModel"></param>
        /// <returns>true:OK false:NG</returns>
        public async Task<bool?> SendConfirmCode(MailAddressReqestModel reqestModel)
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_SENDCONFIRMCODE);
            // The result is the HTTP success flag; a null response counts as failure.
            var result = await _apiService.PostAsync<MailAddressReqestModel, System.Net.Http.HttpResponseMessage>(path, reqestModel);
            if (result != null)
            {
                return result.IsSuccessStatusCode;
            }
            return false;
        }

        /// <summary>
        /// ログイン用認証コード送信
        /// </summary>
        /// <param name="reqestModel">認証コード情報</param>
        /// <returns>会員ID</returns>
        public async Task<long?> SendLoginConfirmCode(ConfirmCodeReqestModel reqestModel)
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_SENDLOGINCONFIRMCODE);
            // Returns the account id from the reply, or null when the reply deserializes to null.
            var result = await _apiService.PostAsync<ConfirmCodeReqestModel, SendLoginConfirmCodeResponse>(path, reqestModel);
            if (result != null)
            {
                return result?.AccountId;
            }
            return null;
        }

        /// <summary>
        /// ログイン用認証コード送信後認証コード確認
        /// </summary>
        /// <param name="reqestModel">認証情報</param>
        /// <returns>認証結果</returns>
        public async Task<bool?> VerifyLogin(VerifyLoginConfirmCodeModel reqestModel)
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_VERIFYLOGINCONFIRMCODE);
            try
            {
                // Same shape as IssueToken: a token response is stored through
                // UpdateAuthorization, and a 401 becomes false instead of an exception.
                var tokenResponse = await _apiService.PostAsync<VerifyLoginConfirmCodeModel, TokenResponse>(path, reqestModel);
                if (tokenResponse != null)
                {
                    _statusService.UpdateAuthorization(_apiService, tokenResponse);
                    return true;
                }
            }
            catch (Models.AuthenticationException)
            {
            }
            return false;
        }

        //会員メールアドレス変更
        public async Task<bool?> ChangeMailAddress(ChangeEmailReqestModel reqestModel)
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_CHANGEMAILADDRESS);
            // Only sends the change request; the cached mail addresses are left untouched here.
            var result = await _apiService.PostAsync<ChangeEmailReqestModel, System.Net.Http.HttpResponseMessage>(path, reqestModel);
            if (result != null)
            {
                return result.IsSuccessStatusCode;
            }
            return false;
        }

        /// <summary>
        /// 変更後のメールアドレス確認コードの送信
        /// </summary>
        /// <param name="reqestModel">変更後のメールアドレス</param>
        /// <returns></returns>
        public async Task<bool?> SendChangeMailConfirmCode(MailAddressReqestModel reqestModel)
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_SENDCHANGEMAILCONFIRMCODE);
            var result = await _apiService.PostAsync<MailAddressReqestModel, System.Net.Http.HttpResponseMessage>(path, reqestModel);
            if (result != null)
            {
                // The local mail list is replaced with the requested address once the request
                // succeeds, before the address is confirmed.
                if (!result.IsSuccessStatusCode)
                {
                    return false;
                }
                _statusService.LocalSetting.Value.AccountInfo.MailAddresses = new MailViewModel[]
                {
                    new MailViewModel
                    {
                        MailAddress = reqestModel.MailAddress
                    }
                };

                // Always true at this point, because the unsuccessful case returned earlier.
                return result.IsSuccessStatusCode;
            }
            return false;
        }

        /// <summary>
        /// ポイント取得履歴取得
        /// </summary>
        /// <returns></returns>
        public async Task<GetPaymentHistoryViewModel> GetPaymentHistories()
        {
            string path = UriHelper.GetUri(UriHelper.ACCOUNT_GETPAYMENTHISTORIES);
            // Returns the deserialized model unchanged, so a null reply is passed on to the
            // caller; error statuses throw from ApiService.
            return await _apiService.GetAsync<GetPaymentHistoryViewModel>(path);
        }
    }
}
