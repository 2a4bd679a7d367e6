namespace BelriTro.Common
{
    /// <summary>
    /// アプリ共通の定数
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// サーバーへ送る日時の書式（領収書発行の日時はこの書式で指定）
        /// </summary>
        public const string DATE_JSON_FORMAT = "yyyyMMddHHmmss";

        /// <summary>
        /// カード番号の区切り文字
        /// </summary>
        public const string CARD_NO_SEPARATOR = " ";

        /// <summary>
        /// 有効期限（MM/YY）の区切り文字
        /// </summary>
        public const string DATE_SEPARATOR = "/";

        /// <summary>
        /// GMOのエラー詳細コードの区切り文字
        /// </summary>
        public const string ERROR_INFO_SEPARATOR = "|";

        /// <summary>
        /// GMOの混雑エラー詳細コード
        /// </summary>
        public const string CONGESTION_ERROR1 = "E92000001";

        /// <summary>
        /// GMOの混雑エラー詳細コード
        /// </summary>
        public const string CONGESTION_ERROR2 = "E92000002";
    }
}
