namespace BelriTroApiModels.Constants;

/// <summary>
/// Payment type codes sent to the payment API as strings.
/// </summary>
public static class ApiPayType
{
    /// <summary>
    /// クレジットカード
    /// </summary>
    public const string Credit = "0";
    /// <summary>
    /// Line Pay
    /// </summary>
    public const string LinePay = "20";
    /// <summary>
    /// メルペイ
    /// </summary>
    public const string Merpay = "43";
    /// <summary>
    /// PayPay
    /// </summary>
    public const string Paypay = "45";
}
