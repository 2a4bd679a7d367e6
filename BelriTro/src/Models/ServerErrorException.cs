/*
 * Exception carrying an HTTP status code, plus an optional message and ErrorModel describing the
 * error.
 */
using System;
using System.Net;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Models
{
    public class ServerErrorException : Exception
    {
        /// <summary>
        /// Error is left null here, so code reading it must handle the status-only case.
        /// </summary>
        public ServerErrorException(HttpStatusCode statusCode)
        {
            HttpStatusCode = statusCode;
        }

        public ServerErrorException(HttpStatusCode statusCode, string message, ErrorModel errorModel) : base(message)
        {
            HttpStatusCode = statusCode;
            Error = errorModel;
        }

        public HttpStatusCode HttpStatusCode { get; set; }

        public ErrorModel Error { get; set; }
    }
}
