/*
 * Behavior that strips characters outside its RegexType from an Entry on every text change, using
 * RegexTypeExtensions for both the check and the stripping.
 */
using Xamarin.Forms;

namespace BelriTro.Behaviors
{
    /// <summary>
    /// RegexTypeに合わない文字を入力させないビヘイビア
    /// </summary>
    public class EntryRestrictConditionBehavior : Behavior<Entry>
    {
        /// <summary>
        /// 許可する文字の種類
        /// </summary>
        public RegexType RegexType { get; set; }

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
        /// Writing Text raises TextChanged again; the stripped text then matches, so the second
        /// pass changes nothing. Null text counts as a match and is left alone.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Characters outside the type are dropped, e.g. "3-0" becomes "30".
            if (!RegexType.IsMatch(e.NewTextValue))
            {
                ((Entry)sender).Text = RegexType.Restrict(e.NewTextValue);
            }
        }
    }
}
