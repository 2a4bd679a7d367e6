/*
 * Behavior that removes every whitespace character from an Entry as the text changes, whether
 * half-width or full-width.
 */
using System.Linq;
using Xamarin.Forms;

namespace BelriTro.Behaviors
{
    /// <summary>
    /// 空白（全角・半角）を入力させないビヘイビア
    /// </summary>
    public class EntryRestrictSpaceBehavior : Behavior<Entry>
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
        /// The Any check avoids writing Text when nothing would change. The rewrite raises
        /// TextChanged once more, finds no whitespace and stops. Null text is skipped.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Spaces are dropped wherever they come in, e.g. "品 川" becomes "品川".
            if (e.NewTextValue != null && e.NewTextValue.Any(char.IsWhiteSpace))
            {
                ((Entry)sender).Text = new string(e.NewTextValue.Where(c => !char.IsWhiteSpace(c)).ToArray());
            }
        }
    }
}
