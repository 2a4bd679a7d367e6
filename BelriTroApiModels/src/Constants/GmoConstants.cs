namespace BelriTroApiModels.Constants;

/// <summary>
/// Processing status codes for GMO payments, kept as strings.
/// </summary>
public static class GmoStatusCode
{
    /// <summary>
    /// 処理中
    /// </summary>
    public const string Processing = "0";
    /// <summary>
    /// 完了
    /// </summary>
    public const string Complete = "1";
    /// <summary>
    /// GMOコネクト接続OK、GMO接続NG
    /// </summary>
    public const string GmoOkApiNg = "4";
    /// <summary>
    /// エラー
    /// </summary>
    public const string Error = "9";
}

/// <summary>
/// Transaction status values for GMO payments, matched as exact uppercase strings.
/// </summary>
public static class GmoResultStatus
{
    /// <summary>
    /// 登録
    /// </summary>
    public const string AUTH = "AUTH";
    /// <summary>
    /// 認証完了
    /// </summary>
    public const string AUTHENTICATED = "AUTHENTICATED";
    /// <summary>
    /// 取消
    /// </summary>
    public const string CANCEL = "CANCEL";
    /// <summary>
    /// 入金取消
    /// </summary>
    public const string PAYCANCEL = "PAYCANCEL";
    /// <summary>
    /// 売上確定
    /// </summary>
    public const string CAPTURE = "CAPTURE";
    /// <summary>
    /// 有効性チェック
    /// </summary>
    public const string CHECK = "CHECK";
    /// <summary>
    /// 期限切れ
    /// </summary>
    public const string EXPIRED = "EXPIRED";
    /// <summary>
    /// 決済NG
    /// </summary>
    public const string PAYFAIL = "PAYFAIL";
    /// <summary>
    /// 入金処理中
    /// </summary>
    public const string PAYSTART = "PAYSTART";
    /// <summary>
    /// 取消要求
    /// </summary>
    public const string REQCANCEL = "REQCANCEL";
    /// <summary>
    /// 返金要求
    /// </summary>
    public const string REQRETURN = "REQRETURN";
    /// <summary>
    /// 入金要求
    /// </summary>
    public const string REQSALES = "REQSALES";
    /// <summary>
    /// 入金完了
    /// </summary>
    public const string REQSUCCESS = "REQSUCCESS";
    /// <summary>
    /// 返金確定処理中
    /// </summary>
    public const string RETURN = "RETURN";
    /// <summary>
    /// 返金済み
    /// </summary>
    public const string RETURNX = "RETURNX";
    /// <summary>
    /// 売上確定
    /// </summary>
    public const string SALES = "SALES";
    /// <summary>
    /// 3Dセキュア認証中
    /// </summary>
    public const string SAUTH = "SAUTH";
    /// <summary>
    /// 未決済
    /// </summary>
    public const string UNPROCESSED = "UNPROCESSED";
    /// <summary>
    /// 無効
    /// </summary>
    public const string VOID = "VOID";
}
