/*
 * Message-only exception, kept separate from HttpStatusCodeException so it can be caught on its
 * own.
 */
using System;

namespace BelriTro.Models
{
    /// <summary>
    /// 認証エラー（HTTP 401）
    /// </summary>
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message)
        {
        }
    }
}
