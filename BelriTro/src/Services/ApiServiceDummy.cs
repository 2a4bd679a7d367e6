/*
 * Stands in for the HTTP API service without touching the network. Each public call logs its URI
 * and then asks DummyModelFactory for a result, passing the path, the HTTP method it represents
 * (Get, Post, Put or Delete) and, in the two-type overloads, the payload. The RetryUntilComplete
 * variants run that same factory call inside a loop. The loop rethrows the same server-mapped
 * exception types as ApiService at once and retries any other failure until the configured count
 * is used up. Callers therefore see the same error and retry behaviour as with the real service.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Prism;
using BelriTro.Service;
using BelriTroApiModels.Models.ReqestModels;
using BelriTro.Models;
using Prism.Ioc;

namespace BelriTro.Services
{
    public class ApiServiceDummy : IApiService
    {
        /// <summary>
        /// Resolved once from the Prism container when the type is first used, so the logger must
        /// be registered before that.
        /// </summary>
        private static readonly ILoggerService _loggerService = PrismApplicationBase.Current.Container.Resolve<ILoggerService>();

        /// <summary>
        /// The loop ends only by a return or a throw. With ApiRetryCount set to 3, the first three
        /// failures are each retried and the fourth failure throws. A call therefore runs at most
        /// four times and waits three intervals in all, 3000 ms at the default interval of 1000.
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
                    // Every failure is logged before deciding whether to retry, so debug output
                    // shows each attempt.
                    _loggerService.Log(e.ToString(), Category.Debug, Priority.None);

                    // The same exception types as the real service are rethrown without retrying,
                    // keeping error behaviour alike.
                    if (e is ServerShowErrorException ||
                        e is ServerErrorException ||
                        e is HttpStatusCodeException ||
                        e is GMOErrorException ||
                        e is AuthenticationException)
                    {
                        throw e;
                    }
                    else if (retryCount++ >= AppSettings.Instance.ApiRetryCount)
                    {
                        // Reached once the post-increment check finds the count at or above
                        // ApiRetryCount. With ApiRetryCount at zero, the first failure is rethrown
                        // with no retry and no delay.
                        throw e;
                    }

                    // The logged count is already incremented, so it is the number of the retry
                    // about to run.
                    _loggerService.Log($"###API retryCount={retryCount}", Category.Debug, Priority.None);
                    // The delay runs only between attempts and never after the last one, because
                    // the throw above leaves the loop first.
                    await Task.Delay(retryInterval);
                }
            }
        }

        public async Task<TResult> DeleteAsync<TResult>(string path) where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await DummyModelFactory.CreateResult<TResult>(path, HttpMethod.Delete);
        }

        /// <summary>
        /// Unlike ApiService, which turns the payload into a query string, this overload hands the
        /// payload straight to the factory alongside the path.
        /// </summary>
        public async Task<TResult> DeleteAsync<TRequest, TResult>(string path, TRequest payload)
            where TRequest : class
            where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await DummyModelFactory.CreateResult<TRequest, TResult>(path, payload, HttpMethod.Delete);
        }

        public async Task<TResult> GetAsync<TResult>(string path) where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await DummyModelFactory.CreateResult<TResult>(path, HttpMethod.Get);
        }

        public async Task<TResult> GetAsync<TRequest, TResult>(string path, TRequest payload)
            where TRequest : class
            where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await DummyModelFactory.CreateResult<TRequest, TResult>(path, payload, HttpMethod.Get);
        }

        /// <summary>
        /// The URI is logged once, before the loop starts. A retried attempt shows up in the log
        /// only through its exception text and the retry-count entry, not as a new URI line.
        /// </summary>
        public async Task<TResult> GetRetryUntilComplete<TResult>(string path, int retryInterval = 1000) where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await RetryUntilComplete(async () =>
            {
                return await DummyModelFactory.CreateResult<TResult>(path, HttpMethod.Get);
            }, retryInterval);
        }

        public async Task<TResult> GetRetryUntilComplete<TRequest, TResult>(string path, TRequest payload, int retryInterval = 1000)
            where TRequest : class
            where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            // The same payload object is passed unchanged to every attempt the retry loop makes.
            return await RetryUntilComplete(async () =>
            {
                return await DummyModelFactory.CreateResult<TRequest, TResult>(path, payload, HttpMethod.Get);
            }, retryInterval);
        }

        public async Task<TResult> PostAsync<TResult>(string path) where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await DummyModelFactory.CreateResult<TResult>(path, HttpMethod.Post);
        }

        public async Task<TResult> PostAsync<TRequest, TResult>(string path, TRequest payload) where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await DummyModelFactory.CreateResult<TRequest, TResult>(path, payload, HttpMethod.Post);
        }

        /// <summary>
        /// A POST with no payload goes to the factory as just the path and HttpMethod.Post, which
        /// matches the null body that ApiService sends.
        /// </summary>
        public async Task<TResult> PostRetryUntilComplete<TResult>(string path, int retryInterval = 1000) where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await RetryUntilComplete(async () =>
            {
                return await DummyModelFactory.CreateResult<TResult>(path, HttpMethod.Post);
            }, retryInterval);
        }

        public async Task<TResult> PostRetryUntilComplete<TRequest, TResult>(string path, TRequest payload, int retryInterval = 1000) where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await RetryUntilComplete(async () =>
            {
                return await DummyModelFactory.CreateResult<TRequest, TResult>(path, payload, HttpMethod.Post);
            }, retryInterval);
        }

        /// <summary>
        /// PUT has only this single-attempt form, so a failure from the factory reaches the caller
        /// directly, with no retry.
        /// </summary>
        public async Task<TResult> PutAsync<TRequest, TResult>(string path, TRequest payload) where TResult : class
        {
            _loggerService?.Log($"###API URI = {path}", Category.Debug, Priority.None);

            return await DummyModelFactory.CreateResult<TRequest, TResult>(path, payload, HttpMethod.Put);
        }

        /// <summary>
        /// Tokens have no effect on canned data, so nothing is stored.
        /// </summary>
        public void UpdateToken(string token)
        {
        }
    }
}
