/*
 * Behavior that upper-cases an Entry's text when the field loses focus, and unsubscribes on
 * detach.
 */
using Xamarin.Forms;

namespace BelriTro.Behaviors
{
    /// <summary>
    /// フォーカスが外れた時に英字を大文字にするビヘイビア
    /// </summary>
    public class EntryOnUnfocusedToUpperBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.Unfocused += OnUnfocused;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.Unfocused -= OnUnfocused;
            base.OnDetachingFrom(entry);
        }

        private void OnUnfocused(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            // Null text stays null. Invariant casing gives the same result in every culture, e.g.
            // "abc" becomes "ABC".
            entry.Text = entry.Text?.ToUpperInvariant();
        }
    }
}
