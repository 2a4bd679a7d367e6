/*
 * GMO payment states as an Enumeration. Two values carry status codes from the server's constants,
 * and two use negative ids that exist only in the app.
 */
using BelriTroApiModels.Constants;

namespace BelriTro.Common
{
    /// <summary>
    /// GMO決済の状態
    /// </summary>
    public class GmoStatusType : Enumeration
    {
        /// <summary>完了（サーバーの状態コード）</summary>
        public static readonly GmoStatusType OK = new GmoStatusType(GmoStatusCode.Complete, nameof(OK));
        /// <summary>エラー（サーバーの状態コード）</summary>
        public static readonly GmoStatusType OtherError = new GmoStatusType(GmoStatusCode.Error, nameof(OtherError));
        /// <summary>決済期限切れ（アプリ内のみ）</summary>
        public static readonly GmoStatusType TimeoutError = new GmoStatusType("-1", nameof(TimeoutError));
        /// <summary>GMO混雑（アプリ内のみ）</summary>
        public static readonly GmoStatusType CongestionError = new GmoStatusType("-2", nameof(CongestionError));

        /// <summary>
        /// The constructor is private, so these four fields are the only values FindById can match
        /// against a code. An unknown code yields null.
        /// </summary>
        private GmoStatusType(string id, string name) : base(id, name) { }
    }
}
