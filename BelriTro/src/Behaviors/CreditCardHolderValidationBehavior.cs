using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace BelriTro.Behaviors
{
    /// <summary>
    /// カード名義人に半角英字と空白だけを大文字で入力させるビヘイビア
    /// </summary>
    public class CreditCardHolderValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Anything but letters and spaces is dropped and letters are raised to capitals as on
            // the card, e.g. "taro.s" becomes "TAROS".
            var text = Regex.Replace(e.NewTextValue ?? "", "[^A-Za-z ]", "").ToUpperInvariant();
            if (e.NewTextValue != null && text != e.NewTextValue)
            {
                ((Entry)sender).Text = text;
            }
        }
    }
}
