/*
 * Android renderer for the card scanning view. It turns the text the scanner returns into a
 * CreditCardModel and passes it to the view's OnScanCompleted.
 */
using Android.Content;
using BelriTro.Droid.Renderers;
using BelriTro.Models;
using BelriTro.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CreditCardScanner), typeof(CreditCardScannerRenderer))]
namespace BelriTro.Droid.Renderers
{
    /// <summary>
    /// カード読み取りビューのレンダラー。カメラが読んだ「カード番号 MM/YY 名義人」を読み取り結果として返します
    /// </summary>
    public class CreditCardScannerRenderer : ViewRenderer<CreditCardScanner>
    {
        public CreditCardScannerRenderer(Context context) : base(context)
        {
        }

        protected override void OnScan(string text)
        {
            // Splits into at most three pieces so a name containing spaces stays whole. For
            // example, "1234567890123456 08/27 TARO YAMADA" gives the number, "08/27" and "TARO
            // YAMADA".
            var parts = text.Split(new[] { ' ' }, 3, System.StringSplitOptions.RemoveEmptyEntries);
            var expiry = parts.Length > 1 ? parts[1].Split('/') : new string[0];
            // A missing or malformed expiry leaves month and year at 0, so the year becomes 2000.
            // Two-digit years are offset, e.g. "27" gives 2027.
            int.TryParse(expiry.Length == 2 ? expiry[0] : "", out var month);
            int.TryParse(expiry.Length == 2 ? expiry[1] : "", out var year);
            Element.OnScanCompleted(new CreditCardModel
            {
                CardNumber = parts.Length > 0 ? parts[0] : "",
                ExpiryMonth = month,
                ExpiryYear = 2000 + year,
                CardholderName = parts.Length > 2 ? parts[2] : null,
            });
        }
    }
}
