/*
 * Item the user confirms. It has a fixed title and description, an optional link button, and a
 * reactive flag the UI binds to record whether it was confirmed.
 */
using Reactive.Bindings;

namespace BelriTro.Models
{
    /// <summary>
    /// 確認事項
    /// </summary>
    public class ConfirmItemModel
    {
        public ConfirmItemModel(string title, string description)
        {
            Title = title;
            Description = description;
        }

        /// <summary>
        /// Title and Description are fixed at construction; the remaining settings are assigned
        /// afterwards.
        /// </summary>
        public string Title { get; }
        public string Description { get; }

        /// <summary>リンクボタンの表示名</summary>
        public string ButtonText { get; set; }

        /// <summary>リンクボタンのURL</summary>
        public string ButtonURL { get; set; }

        /// <summary>確認が必須か</summary>
        public bool Required { get; set; }

        /// <summary>確認したか</summary>
        public ReactivePropertySlim<bool> IsConfirm { get; } = new ReactivePropertySlim<bool>();
    }
}
