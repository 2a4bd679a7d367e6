/*
 * Registers and removes this device's Firebase push token with the backend API, reads the push
 * history list, and provides a retry helper. The token calls build a request model, post it to a
 * URI from UriHelper, and turn the HttpResponseMessage into a success flag, treating a null
 * response as failure. RetryFuncUntilComplete repeats such a call with a delay until it returns
 * true or the retry limit is reached. When an AuthenticationException is thrown, it refreshes the
 * account token before the next attempt. GetPushHistories maps the API view model into
 * PushHistoryModel entries.
 */
using System;
using Plugin.FirebasePushNotification;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelriTro.DependencyServices;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Common;
using BelriTroApiModels.Models.ReqestModels;

namespace BelriTro.Services
{
    public class PushNotificationService : IPushNotificationService
    {
        private readonly IApiService _apiService;
        private readonly IAccountService _accountService;
        private readonly IAssemblyService _assemblyService;
        private readonly ILoggerService _loggerService;
        private readonly IStatusService _statusService;

        public PushNotificationService(
          IApiService apiService,
          IAssemblyService assemblyService,
          ILoggerService loggerService,
          IAccountService accountService,
          IStatusService statusService)
        {
            _apiService = apiService;
            _assemblyService = assemblyService;
            _loggerService = loggerService;
            _accountService = accountService;
            _statusService = statusService;
        }

        /// <summary>
        /// デバイストークンを登録
        /// </summary>
        /// <returns></returns>
        public async Task<bool?> RegistDeviceToken()
        {
            // Reads whatever token the Firebase plugin holds at call time and passes it on
            // unchanged.
            var token = CrossFirebasePushNotification.Current.Token;
            return await UpdateDeviceToken(token);
        }

        public async Task<bool?> UpdateDeviceToken(string token)
        {
            //リクエスト作成
            var requestModel = new PushRegistTokenReqestModel
            {
                Token = token,
                DeviceId = _assemblyService.GetDeviceID(),
            };
            //API送信
            var url = UriHelper.GetUri(UriHelper.PUSHNOTIFICATION_REGISTDEVICETOKEN);
            // The request pairs the given token with the ID returned by GetDeviceID.
            var response = await _apiService.PostAsync<PushRegistTokenReqestModel, HttpResponseMessage>(url, requestModel);
            if (response != null)
            {
                // Success is true only for a 2xx status. A missing response gives false rather
                // than null, so these token calls do not return null on their own.
                return response.IsSuccessStatusCode;
            }
            return false;
        }

        /// <summary>
        /// Runs retryFunc once and then retries up to maxRetryCount more times. With the default of
        /// 3, up to four attempts are made, with a 5000 ms wait before each retry, which is about
        /// 15 seconds of waiting in total.
        /// </summary>
        public async Task<bool?> RetryFuncUntilComplete(Func<Task<bool?>> retryFunc, int millisecondsDelay = 5000, int maxRetryCount = 3)
        {
            int retryCount = 0;
            bool? response = null;
            while (true)
            {
                try
                {
                    // retryFunc runs on the thread pool through Task.Run. Only an explicit true
                    // ends the loop early, while false or null count as failures.
                    response = await Task.Run(retryFunc);
                    if (response == true)
                    {
                        return response;
                    }
                }
                catch (AuthenticationException)
                {
                    try
                    {
                        // A token refresh is tried before the next attempt, and the attempt still
                        // counts toward the limit. If the refresh fails, the failure is only
                        // logged.
                        await _accountService.RefreshToken();
                    }
                    catch (Exception ex)
                    {
                        _loggerService.Log(ex.ToString(), Category.Exception);
                    }
                }
                catch (Exception ex)
                {
                    _loggerService.Log(ex.ToString(), Category.Debug);
                }
                // The post-increment compares the old count, so maxRetryCount 0 breaks after the
                // first failure and allows a single attempt.
                if (maxRetryCount <= retryCount++)
                {
                    break;
                }
                _loggerService.Log($"retryCount={retryCount}", Category.Debug);
                await Task.Delay(millisecondsDelay);
            }
            // Holds the last value any attempt assigned: false if the final attempt returned
            // false, or an earlier value if it threw. It is null only if every attempt threw.
            return response;
        }

        /// <summary>
        /// デバイストークンを削除
        /// </summary>
        /// <returns></returns>
        public async Task<bool?> RemoveDeviceToken()
        {
            //リクエスト作成
            var requestModel = new PushRemoveTokenReqestModel
            {
                Token = CrossFirebasePushNotification.Current.Token,
            };
            //API送信
            var url = UriHelper.GetUri(UriHelper.PUSHNOTIFICATION_REMOVEDEVICETOKEN);
            // Only the current Firebase token is sent, without a device ID, unlike
            // UpdateDeviceToken.
            var response = await _apiService.PostAsync<PushRemoveTokenReqestModel, HttpResponseMessage>(url, requestModel);
            if (response != null)
            {
                return response.IsSuccessStatusCode;
            }
            return false;
        }

        /// <summary>
        /// 通知履歴を取得
        /// </summary>
        /// <returns></returns>
        public async Task<List<PushHistoryModel>> GetPushHistories()
        {
            var url = UriHelper.GetUri(UriHelper.PUSHNOTIFICATION_GETPUSHHISTORIES);
            var response = await _apiService
                .GetAsync<BelriTroApiModels.Models.ViewModels.PushHistoryViewModel>(url);

            var pushHistories = new List<PushHistoryModel>();

            // The response order is kept, and only entry 0 gets IsLatestData, so the first history
            // in the API's list is treated as the newest.
            for(int i=0; i<response.PushHistories.Length; i++)
            {
                var history = response.PushHistories[i];
                pushHistories.Add(new PushHistoryModel
                {
                    Id = history.Id,
                    PushType = (PushType)history.PushType,
                    SendDateTime = history.SendDateTime,
                    ParkingName = history.ParkingName,
                    PushTitle = history.PushTitle,
                    PushBody = history.PushBody,
                    PushUrl = history.PushUrl,
                    IsCanBeOpened = history.IsCanBeOpened,
                    IsLatestData = i == 0,
                });
            }
            return pushHistories;
        }
    }
}
