namespace BelriTroApiModels.Constants;

/// <summary>
/// How a fee was paid; None (-1) means no payment was made.
/// </summary>
public enum PayMethod
{
    /// <summary>
    /// 現金支払い
    /// </summary>
    Cash = 0,
    /// <summary>
    /// 定期契約者番号入力
    /// </summary>
    MonthlyNumber = 1,
    /// <summary>
    /// 定期回数券利用
    /// </summary>
    MonthlyTicket = 2,
    /// <summary>
    /// クレジットカード
    /// </summary>
    Credit = 3,
    /// <summary>
    /// ICカード
    /// </summary>
    IC = 4,
    /// <summary>
    /// サービス券
    /// </summary>
    ServiceTicket = 5,
    /// <summary>
    /// プリペイドカード
    /// </summary>
    Prepaid = 6,
    /// <summary>
    /// 商品券
    /// </summary>
    GoldNote = 7,
    /// <summary>
    /// QRコード
    /// </summary>
    Qr = 8,
    /// <summary>
    /// バーコード
    /// </summary>
    BarCode = 9,
    /// <summary>
    /// 支払いしていない
    /// </summary>
    None = -1,
}

/// <summary>
/// Why a fee was waived or changed; Normal (0) means a regular charge.
/// </summary>
public enum PayFreeID
{
    /// <summary>
    /// 通常
    /// </summary>
    Normal = 0,
    /// <summary>
    /// サービス無料
    /// </summary>
    ServiceFree = 1,
    /// <summary>
    /// 無料
    /// </summary>
    Free = 2,
    /// <summary>
    /// 定期契約者番号
    /// </summary>
    MonthlyNumber = 3,
    /// <summary>
    /// 定期回数券
    /// </summary>
    MonthlyTicket = 4,
    /// <summary>
    /// 強制出庫
    /// </summary>
    ForceOutFree = 5,
    /// <summary>
    /// 修正
    /// </summary>
    Maintenance = 6,
    /// <summary>
    /// 不正出庫
    /// </summary>
    Illegal = 7,
}

/// <summary>
/// Kind of discount applied.
/// </summary>
public enum DiscountServiceType
{
    /// <summary>
    /// サービス券
    /// </summary>
    ServiceTicket = 0,
    /// <summary>
    /// アプリクーポン
    /// </summary>
    AppCoupon = 1,
}

/// <summary>
/// Identity check state, from 0 to 2.
/// </summary>
public enum IdentificationCode
{
    /// <summary>
    /// 未認証
    /// </summary>
    Unconfirmed = 0,
    /// <summary>
    /// 認証中
    /// </summary>
    Confirming = 1,
    /// <summary>
    /// 認証済み
    /// </summary>
    Confirmed = 2,
}

/// <summary>
/// Off (0) is also the default for an unset value.
/// </summary>
public enum UnpaidVersionType
{
    /// <summary>
    /// 不明
    ///  サーバー側から確認する
    /// </summary>
    Off = 0,
    On = 1,
}

/// <summary>
/// Where a mail address comes from; the values start at 1, so 0 is not a valid kind.
/// </summary>
public enum MailKind
{
    /// <summary>
    /// Smapaサービスのメール
    /// </summary>
    Teldero = 1,
    /// <summary>
    /// Googleアカウントのメール
    /// </summary>
    Google = 2,
}

/// <summary>
/// Payment method labels for the web UI, compared as exact text.
/// </summary>
public static class WebUiPayMethod
{
    /// <summary>
    /// 現金支払い
    /// </summary>
    public const string Cash = "現金";
    /// <summary>
    /// ICカード
    /// </summary>
    public const string Emoney = "電子マネー";
    /// <summary>
    /// QR
    /// </summary>
    public const string Qr = "QR決済";
    /// <summary>
    /// クレジットカード
    /// </summary>
    public const string Credit = "クレジットカード";
}

/// <summary>
/// Payment brand labels for the web UI.
/// </summary>
public static class WebUiBrandType
{
    /// <summary>
    /// クレジット決済
    /// </summary>
    public const string Credit = "";
    /// <summary>
    /// WAON
    /// </summary>
    public const string WAON = "WAON";
    /// <summary>
    /// Suica
    /// </summary>
    public const string Suica = "Suica";
    /// <summary>
    /// nanaco
    /// </summary>
    public const string nanaco = "nanaco";
    /// <summary>
    /// QUICPay
    /// </summary>
    public const string QUICPay = "QUICPay";
    /// <summary>
    /// Edy
    /// </summary>
    public const string Edy = "Edy";
    /// <summary>
    /// ID
    /// </summary>
    public const string ID = "ID";
    /// <summary>
    /// QRコード決済
    /// </summary>
    public const string PayPay = "PayPay";
    /// <summary>
    /// メルペイ
    /// </summary>
    public const string MeruPay = "メルペイ";
    /// <summary>
    /// au PAY
    /// </summary>
    public const string AuPay = "au PAY";
    /// <summary>
    /// LINE Pay
    /// </summary>
    public const string LinePay = "LINE Pay";
    public const string RakutenPey = "楽天ペイ";
    public const string Docomo = "d払い";
}

/// <summary>
/// IDs of stored settings.
/// </summary>
public static class SettingId
{
    /// <summary>
    /// スタートアップフラグ
    /// </summary>
    public const int StartupFlag = 1;
    /// <summary>
    /// 管理会社
    /// </summary>
    public const int ManagementCompany = 2;
}
