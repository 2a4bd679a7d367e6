/*
 * Wraps one HttpClient that sends JSON requests, turns unsuccessful responses into typed
 * exceptions, and deserializes successful bodies through JsonUtils. The client is built once per
 * instance, with a 60-second timeout and an Accept header for application/json. UpdateToken
 * changes its default Authorization header, which affects every later request through this
 * instance. The GET and DELETE overloads with a payload append it as a query string, while POST
 * and PUT send it as a JSON body. The RetryUntilComplete variants repeat a call only when it fails
 * with an exception that the status mapping did not produce.
 */
using Newtonsoft.Json;
using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace BelriTro.Services
{
    public class ApiService : IApiService
    {
        private const int TIMEOUT_SECONDS = 60;
        private readonly HttpClient _httpClient;

        public ApiService()
        {
            // A single shared client keeps default headers, including the bearer token, across all
            // calls.
            _httpClient = new HttpClient
            {
                Timeout = new TimeSpan(0, 0, TIMEOUT_SECONDS)
            };
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public void UpdateToken(string token)
        {
            // A null or empty token removes the header, so later requests go out without
            // authorization.
            if (!string.IsNullOrEmpty(token))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            else
            {
                _httpClient.DefaultRequestHeaders.Authorization = null;
            }
        }

        /// <summary>
        /// Exceptions that CheckGeneratedError recognizes mean the server answered with an error
        /// status, and they are rethrown at once. Other failures, such as a timeout, are retried
        /// after retryInterval milliseconds. The post-increment allows ApiRetryCount + 1 attempts
        /// in total: with ApiRetryCount 2, the third failure sees 2 &gt;= 2 and throws.
        /// </summary>
        private async Task<TResult> RetryUntilComplete<TResult>(Func<Task<TResult>> func, int retryInterval = 1000) where TResult : class
        {
            var retryCount = 0;
            for (; ; )
            {
                try
                {
                    return await func();
                }
                catch (Exception e)
                {
                    if (CheckGeneratedError(e))
                    {
                        throw e;
                    }
                    else if (retryCount++ >= AppSettings.Instance.ApiRetryCount)
                    {
                        throw e;
                    }
                    await Task.Delay(retryInterval);
                }
            }
        }

        public async Task<TResult> GetAsync<TResult>(string path) where TResult : class
        {
            // The status check runs before deserialization, so a model is only built from a 2xx
            // response.
            var response = await _httpClient.GetAsync(path);
            await ThrowExceptionIfErrorExists(response);

            return JsonUtils.ConvertResponseToModel<TResult>(response);
        }

        public async Task<TResult> GetAsync<TRequest, TResult>(string path, TRequest payload)
            where TRequest : class
            where TResult : class
        {
            // The string from UriHelper.ToQueryString is concatenated to the path as-is.
            var strQuery = UriHelper.ToQueryString<TRequest>(payload);
            var strUrl = path + strQuery;

            return await GetAsync<TResult>(strUrl);
        }

        public async Task<TResult> GetRetryUntilComplete<TResult>(string path, int retryInterval = 1000) where TResult : class
        {
            return await RetryUntilComplete(async () =>
            {
                return await GetAsync<TResult>(path);
            }, retryInterval);
        }

        public async Task<TResult> GetRetryUntilComplete<TRequest, TResult>(String path, TRequest payload, int retryInterval = 1000)
            where TRequest : class
            where TResult : class
        {
            return await RetryUntilComplete(async () =>
            {
                return await GetAsync<TRequest, TResult>(path, payload);
            }, retryInterval);
        }

        public async Task<TResult> DeleteAsync<TRequest, TResult>(string path, TRequest payload)
            where TRequest : class
            where TResult : class
        {
            var strQuery = UriHelper.ToQueryString<TRequest>(payload);
            var strUrl = path + strQuery;

            return await DeleteAsync<TResult>(strUrl);
        }

        public async Task<TResult> DeleteAsync<TResult>(string path) where TResult : class
        {
            var response = await _httpClient.DeleteAsync(path);
            await ThrowExceptionIfErrorExists(response);

            return JsonUtils.ConvertResponseToModel<TResult>(response);
        }

        public async Task<TResult> PostAsync<TResult>(string path) where TResult : class
        {
            // A null body sends a POST with no content; RefreshToken relies on this form.
            var response = await _httpClient.PostAsync(path, null);
            await ThrowExceptionIfErrorExists(response);

            return JsonUtils.ConvertResponseToModel<TResult>(response);
        }

        public async Task<TResult> PostAsync<TRequest, TResult>(string path, TRequest payload) where TResult : class
        {
            var response = await _httpClient.PostAsync(path, JsonUtils.ConvertDtoToHttpContent<TRequest>(payload));
            await ThrowExceptionIfErrorExists(response);

            return JsonUtils.ConvertResponseToModel<TResult>(response);
        }

        public async Task<TResult> PostRetryUntilComplete<TResult>(string path, int retryInterval = 1000) where TResult : class
        {
            return await RetryUntilComplete(async () =>
            {
                return await PostAsync<TResult>(path);
            }, retryInterval);
        }

        public async Task<TResult> PostRetryUntilComplete<TRequest, TResult>(string path, TRequest payload, int retryInterval = 1000) where TResult : class
        {
            return await RetryUntilComplete(async () =>
            {
                return await PostAsync<TRequest, TResult>(path, payload);
            }, retryInterval);
        }

        public async Task<TResult> PutAsync<TRequest, TResult>(string path, TRequest payload) where TResult : class
        {
            var response = await _httpClient.PutAsync(path, JsonUtils.ConvertDtoToHttpContent<TRequest>(payload));
            await ThrowExceptionIfErrorExists(response);

            return JsonUtils.ConvertResponseToModel<TResult>(response);
        }

        #region Monitoring

        /// <summary>
        /// Mapping order: 503 and 501 are handled first as maintenance errors; then 400 and 409
        /// become ServerShowErrorException carrying the parsed ErrorModel; 402 becomes
        /// GMOErrorException; 406 gets an empty ErrorModel; 415 a parsed one; 401 becomes
        /// AuthenticationException; any other status becomes HttpStatusCodeException. Each
        /// exception keeps the raw body text.
        /// </summary>
        private async Task ThrowExceptionIfErrorExists(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode) return;

            try
            {
                await ThrowExceptionIfMaintenanceErrorExists(response);

                var strContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (HttpStatusCode.BadRequest.Equals(response.StatusCode) || HttpStatusCode.Conflict.Equals(response.StatusCode))
                {
                    throw new ServerShowErrorException(response.StatusCode, strContent, JsonUtils.ConvertResponseToModel<ErrorModel>(response));
                }

                Exception exception;
                switch (response.StatusCode)
                {
                    case HttpStatusCode.PaymentRequired:
                        exception = new GMOErrorException(response.StatusCode, strContent, JsonUtils.ConvertResponseToModel<GMOErrorModel>(response));
                        break;
                    case HttpStatusCode.NotAcceptable:
                        exception = new ServerErrorException(response.StatusCode, strContent, new ErrorModel());
                        break;
                    case HttpStatusCode.UnsupportedMediaType:
                        exception = new ServerErrorException(response.StatusCode, strContent, JsonUtils.ConvertResponseToModel<ErrorModel>(response));
                        break;
                    case HttpStatusCode.Unauthorized:
                        exception = new AuthenticationException(strContent);
                        break;
                    default:
                        exception = new HttpStatusCodeException(response.StatusCode, strContent);
                        break;
                }

                throw exception;
            }
            catch
            {
                throw;
            }
        }

        private async Task ThrowExceptionIfMaintenanceErrorExists(HttpResponseMessage response)
        {
            ErrorModel errorModel = null;
            // For 503, the body's Code selects a localized maintenance message. If the body gives
            // no ErrorModel, nothing is thrown here, and the 503 falls through to the default
            // HttpStatusCodeException.
            if (HttpStatusCode.ServiceUnavailable.Equals(response.StatusCode))
            {
                errorModel = JsonUtils.ConvertResponseToModel<ErrorModel>(response);
                if (errorModel != null)
                {
                    errorModel.Message = GetMaintenanceMessage(errorModel.Code.ToString());
                }
            }
            else if (HttpStatusCode.NotImplemented.Equals(response.StatusCode))
            {
                // A 501 always becomes a ServerErrorException with a fixed app-server message,
                // whatever the body holds.
                errorModel = new ErrorModel { Message = MentenanceErrorType.AppServerError.GetMessage() };
            }

            if (errorModel != null)
            {
                var strContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                throw new ServerErrorException(response.StatusCode, strContent, errorModel);
            }
        }

        private string GetMaintenanceMessage(string mentenanceTypeId)
        {
            // The numeric code, taken as a string, is looked up as a MentenanceErrorType id, and
            // that type's Name is used as the resource key.
            return ResourceUtils.GetResx(mentenanceTypeId.FindById<MentenanceErrorType>().Name);
        }

        private bool CheckGeneratedError(Exception e)
        {
            // These are exactly the five exception types that ThrowExceptionIfErrorExists can
            // raise, so a response the server actually answered is never retried.
            return
                e is ServerShowErrorException ||
                e is ServerErrorException ||
                e is HttpStatusCodeException ||
                e is GMOErrorException ||
                e is BelriTro.Models.AuthenticationException;
        }
        #endregion
    }
}
