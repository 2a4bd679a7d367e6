/*
 * Declares the HTTP layer behind the services: GET, DELETE and POST, each with or without a
 * payload and each returning a class result. Retrying variants of GET and POST take an interval
 * that defaults to 1000.
 */
using System.Threading.Tasks;

namespace BelriTro.Services
{
    /// <summary>
    /// APIの通信サービス
    /// </summary>
    public interface IApiService
    {
        void UpdateToken(string token);
        Task<TResult> GetAsync<TResult>(string path) where TResult : class;
        Task<TResult> GetAsync<TRequest, TResult>(string path, TRequest payload) where TRequest : class where TResult : class;
        Task<TResult> GetRetryUntilComplete<TRequest, TResult>(string path, TRequest payload, int retryInterval = 1000) where TRequest : class where TResult : class;
        Task<TResult> DeleteAsync<TResult>(string path) where TResult : class;
        Task<TResult> DeleteAsync<TRequest, TResult>(string path, TRequest payload) where TRequest : class where TResult : class;
        Task<TResult> PostAsync<TResult>(string path) where TResult : class;
        /// <summary>
        /// Unlike the GET and DELETE payloads, the POST payloads have no class constraint, so a
        /// value type can be sent.
        /// </summary>
        Task<TResult> PostAsync<TRequest, TResult>(string path, TRequest payload) where TResult : class;
        Task<TResult> PostRetryUntilComplete<TRequest, TResult>(string path, TRequest payload, int retryInterval = 1000) where TResult : class;
    }
}
