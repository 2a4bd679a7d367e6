/*
 * Declares one logging call with a category and a priority. The caller's member name, file path
 * and line number are filled in automatically at each call site through caller-info attributes.
 */
using System.Runtime.CompilerServices;
using BelriTro.Models;

namespace BelriTro.Services
{
    /// <summary>
    /// ログのサービス
    /// </summary>
    public interface ILoggerService
    {
        void Log(string message, Category category = Category.Debug, Priority priority = Priority.None, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = -1);
    }
}
