/*
 * Maintenance and server error kinds whose Name is a resource key, so GetMessage turns a value
 * directly into display text.
 */
namespace BelriTro.Common
{
    /// <summary>
    /// メンテナンスエラーの種別（名前はメッセージのリソースキー）
    /// </summary>
    public class MentenanceErrorType : Enumeration
    {
        /// <summary>メンテナンス中</summary>
        public static readonly MentenanceErrorType Maintenance1 = new MentenanceErrorType("0", "SERVER_ErrorMaintenance1");
        /// <summary>メンテナンス中</summary>
        public static readonly MentenanceErrorType Maintenance2 = new MentenanceErrorType("1", "SERVER_ErrorMaintenance2");
        /// <summary>アプリサーバーのエラー</summary>
        public static readonly MentenanceErrorType AppServerError = new MentenanceErrorType("2", "SERVER_ErrorOther1");

        /// <summary>
        /// FindById matches the ids "0" to "2", and the private constructor keeps these three as
        /// the only values.
        /// </summary>
        private MentenanceErrorType(string id, string name) : base(id, name) { }
    }
}
