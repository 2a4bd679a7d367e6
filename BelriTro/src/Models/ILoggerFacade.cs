/*
 * Logging contract; Android binds it to NLogLogger as a singleton.
 */
namespace BelriTro.Models
{
    /// <summary>
    /// ログ出力の窓口
    /// </summary>
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
