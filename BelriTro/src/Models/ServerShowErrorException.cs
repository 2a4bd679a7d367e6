/*
 * Exception shaped like ServerErrorException: an HTTP status code and, optionally, a message and
 * an ErrorModel.
 */
using System;
using System.Net;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Models
{
    public class ServerShowErrorException : Exception
    {
        public ServerShowErrorException(HttpStatusCode statusCode)
        {
            HttpStatusCode = statusCode;
        }

        /// <summary>
        /// The message is handed to the base Exception, which exposes it through the Message
        /// property.
        /// </summary>
        public ServerShowErrorException(HttpStatusCode statusCode, string message, ErrorModel errorModel) : base(message)
        {
            HttpStatusCode = statusCode;
            Error = errorModel;
        }

        public HttpStatusCode HttpStatusCode { get; set; }

        public ErrorModel Error { get; set; }
    }
}
