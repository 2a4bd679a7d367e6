using System.Linq;
using BelriTro.Common;
using Xamarin.Forms;

namespace BelriTro.Behaviors
{
    /// <summary>
    /// 有効期限をMM/YY形式で入力させるビヘイビア
    /// </summary>
    public class DateFormatBehavior : Behavior<Entry>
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
            // Only digits count, at most four. The separator follows the month as soon as the
            // second digit is typed ("12" becomes "12/"); deleting leaves "12" so it can be
            // erased further.
            var newText = e.NewTextValue ?? "";
            var digits = new string(newText.Where(c => c >= '0' && c <= '9').Take(4).ToArray());
            var adding = newText.Length > (e.OldTextValue?.Length ?? 0);
            var text = digits.Length > 2 || (digits.Length == 2 && adding)
                ? digits.Substring(0, 2) + Constants.DATE_SEPARATOR + digits.Substring(2)
                : digits;
            if (text != newText)
            {
                ((Entry)sender).Text = text;
            }
        }
    }
}
