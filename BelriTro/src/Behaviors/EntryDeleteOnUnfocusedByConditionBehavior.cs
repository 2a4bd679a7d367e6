using Xamarin.Forms;

namespace BelriTro.Behaviors
{
    /// <summary>
    /// フォーカスが外れた時、RegexTypeに合わない入力を消すビヘイビア
    /// </summary>
    public class EntryDeleteOnUnfocusedByConditionBehavior : Behavior<Entry>
    {
        /// <summary>
        /// 許可する文字の種類
        /// </summary>
        public RegexType RegexType { get; set; }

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
            // Checked only on leaving, so a kana still being composed is not cut while typing.
            var entry = (Entry)sender;
            if (!RegexType.IsMatch(entry.Text))
            {
                entry.Text = "";
            }
        }
    }
}
