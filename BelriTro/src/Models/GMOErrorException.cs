/*
 * Exception carrying an HTTP status code, plus an optional message and GMOErrorModel describing
 * the error.
 */
using System;
using System.Net;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Models
{
    public class GMOErrorException : Exception
    {
        /// <summary>
        /// Sets only the status, so Error stays null and Message is the base Exception default.
        /// </summary>
        public GMOErrorException(HttpStatusCode statusCode)
        {
            HttpStatusCode = statusCode;
        }

        public GMOErrorException(HttpStatusCode statusCode, string message, GMOErrorModel errorModel) : base(message)
        {
            HttpStatusCode = statusCode;
            Error = errorModel;
        }

        public HttpStatusCode HttpStatusCode { get; set; }

        public GMOErrorModel Error { get; set; }
    }
}
