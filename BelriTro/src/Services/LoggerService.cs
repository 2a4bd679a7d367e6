/*
 * Forwards each message to the injected facade, adding the caller's file name and line number that
 * the compiler supplies through the caller-info attributes.
 */
using System.IO;
using System.Runtime.CompilerServices;
using BelriTro.Models;

namespace BelriTro.Services
{
    public class LoggerService : ILoggerService
    {
        private ILoggerFacade _LoggerFacade;

        public LoggerService(ILoggerFacade loggerFacade)
        {
            _LoggerFacade = loggerFacade;
        }

        public void Log(string message, Category category = Category.Debug, Priority priority = Priority.None, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = -1)
        {
            var file = Path.GetFileName(filePath);
            _LoggerFacade.Log($"{message}：{file} {lineNumber}", category, priority);
        }
    }
}
