/*
 * Attaches behaviours to a plain Entry, sets Text as typing would, and reads back what the
 * behaviours left. Leave makes the entry lose focus for the behaviours that act only then.
 */
using BelriTro.Behaviors;
using Xamarin.Forms;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// What the entry behaviours of the plate, card and code forms accept, refuse or change.
    /// </summary>
    public class EntryBehaviorTests
    {
        private static Entry EntryWith(params Behavior[] behaviors)
        {
            var entry = new Entry();
            foreach (var behavior in behaviors)
            {
                entry.Behaviors.Add(behavior);
            }
            return entry;
        }

        /// <summary>
        /// The person leaves the entry, as the platform reports it.
        /// </summary>
        private static void Leave(Entry entry)
        {
            // IsFocused is set through its key; setting it true first makes false a real change,
            // which raises Unfocused.
            var controller = (IVisualElementController)entry;
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        [Fact]
        public void NumericEntryKeepsDigitsOnly()
        {
            var entry = EntryWith(new NumericValidationBehavior());
            entry.Text = "0123";
            Assert.Equal("0123", entry.Text);
            // Every character that is not a digit goes, and a leading zero stays.
            entry.Text = "12-3.4";
            Assert.Equal("1234", entry.Text);
        }

        [Fact]
        public void ExpiryEntryWritesMonthSlashYearAndLetsTheSlashBeErased()
        {
            var entry = EntryWith(new DateFormatBehavior());
            entry.Text = "1";
            // Reaching two digits adds the slash.
            entry.Text = "12";
            Assert.Equal("12/", entry.Text);
            entry.Text = "12/2";
            entry.Text = "12/25";
            Assert.Equal("12/25", entry.Text);
            // Going from "12/" to "12" is taken as erasing, so the slash is not put back.
            entry.Text = "12/";
            entry.Text = "12";
            Assert.Equal("12", entry.Text);
            // A slash after a single digit is dropped.
            entry.Text = "1/";
            Assert.Equal("1", entry.Text);
            // Six digits at once get the slash after the month and are cut to five characters.
            entry.Text = "122599";
            Assert.Equal("12/25", entry.Text);
        }

        [Fact]
        public void CardHolderEntryTakesLettersAndSpacesInCapitals()
        {
            var entry = EntryWith(new CreditCardHolderValidationBehavior());
            entry.Text = "taro suzuki";
            Assert.Equal("TARO SUZUKI", entry.Text);
            // The dot, the digit and the kanji go, leaving the letters and the space.
            entry.Text = "TARO.1 山田";
            Assert.Equal("TARO ", entry.Text);
        }

        [Fact]
        public void PlaceEntryDropsHalfAndFullWidthSpaces()
        {
            var entry = EntryWith(new EntryRestrictSpaceBehavior());
            // Both the half-width and the full-width space go.
            entry.Text = "品 川　";
            Assert.Equal("品川", entry.Text);
        }

        [Fact]
        public void ClassNumberEntryTakesLettersAndDigitsAndRaisesThemOnLeaving()
        {
            var entry = EntryWith(new EntryOnUnfocusedToUpperBehavior(),
                                  new EntryRestrictConditionBehavior { RegexType = RegexType.HankakuRomaAndNumber });
            // While typing, the hyphen and the hiragana go but the lower-case letter stays;
            // capitals come only on leaving.
            entry.Text = "3-0あa";
            Assert.Equal("30a", entry.Text);
            Leave(entry);
            Assert.Equal("30A", entry.Text);
        }

        [Fact]
        public void KanaEntryKeepsHiraganaOrALetterAndClearsOtherTextOnLeaving()
        {
            var entry = EntryWith(new EntryOnUnfocusedToUpperBehavior(),
                                  new EntryDeleteOnUnfocusedByConditionBehavior { RegexType = RegexType.HankakuRomaAndKana });
            // Katakana stays while typing but is cleared on leaving, a single letter becomes a
            // capital, and hiragana stays.
            entry.Text = "ア";
            Assert.Equal("ア", entry.Text);
            Leave(entry);
            Assert.Equal("", entry.Text);
            entry.Text = "a";
            Leave(entry);
            Assert.Equal("A", entry.Text);
            entry.Text = "れ";
            Leave(entry);
            Assert.Equal("れ", entry.Text);
        }
    }
}
