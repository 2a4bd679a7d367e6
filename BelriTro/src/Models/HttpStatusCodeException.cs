/*
 * Exception for HTTP failures that have no dedicated type. It carries the status code so handlers
 * can still branch on it.
 */
using System;
using System.Net;

namespace BelriTro.Models
{
    /// <summary>
    /// 個別に扱わないHTTPエラー
    /// </summary>
    public class HttpStatusCodeException : Exception
    {
        public HttpStatusCodeException(HttpStatusCode statusCode, string message) : base(message)
        {
            HttpStatusCode = statusCode;
        }

        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
