/*
 * Behavior that keeps an Entry to the ASCII digits 0-9, stripping anything else as the text
 * changes.
 */
using System.Linq;
using Xamarin.Forms;

namespace BelriTro.Behaviors
{
    /// <summary>
    /// 半角数字以外の入力を受け付けないビヘイビア
    /// </summary>
    public class NumericValidationBehavior : Behavior<Entry>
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

        /// <summary>
        /// An explicit range is used because char.IsDigit also accepts full-width and other Unicode
        /// digits.
        /// </summary>
        private static bool IsDigit(char c) => c >= '0' && c <= '9';

        /// <summary>
        /// Writes only when a non-digit is present, so the rewrite's own TextChanged finds all
        /// digits and stops. Empty text passes All and is left as is.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Anything but 0-9 is dropped, e.g. "12." becomes "12".
            if (e.NewTextValue != null && !e.NewTextValue.All(IsDigit))
            {
                ((Entry)sender).Text = new string(e.NewTextValue.Where(IsDigit).ToArray());
            }
        }
    }
}
