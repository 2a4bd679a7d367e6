/*
 * Log levels passed to ILoggerFacade.Log together with a priority.
 */
namespace BelriTro.Models
{
    /// <summary>
    /// ログの種別
    /// </summary>
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }
}
