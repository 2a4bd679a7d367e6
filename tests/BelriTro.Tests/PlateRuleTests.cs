/*
 * Runs the request models through DataAnnotations' Validator and compares the exact list of error
 * messages, so each case proves both that a rule fires and that no other rule fires with it.
 * Errors keeps Place and Number valid, so only ClassNumber and Kana vary between cases. The last
 * test uses the parking info model to check that either a full plate or an entry key is enough.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.Models.ReqestModels;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// The plate rules of BelriTroApiModels that vehicle registration rests on.
    /// </summary>
    public class PlateRuleTests
    {
        /// <summary>
        /// Returns the messages in the order the validator reports them. An empty list means the
        /// plate passed.
        /// </summary>
        private static List<string> Errors(string classNumber, string kana)
        {
            var plate = new LicensePlateReqestModel { Place = "品川", ClassNumber = classNumber, Kana = kana, Number = "1234" };
            var results = new List<ValidationResult>();
            // Passing true checks every validation attribute, not only Required, so the length and
            // character rules below are evaluated.
            Validator.TryValidateObject(plate, new ValidationContext(plate), results, true);
            return results.ConvertAll(r => r.ErrorMessage);
        }

        [Fact]
        public void KanaAcceptsHiraganaOfTheListAndUppercaseLettersAndRefusesTheRest()
        {
            Assert.Empty(Errors("300", "あ"));
            Assert.Empty(Errors("300", "A"));
            Assert.Equal(new[] { "値を入力してください" }, Errors("300", ""));
            Assert.Equal(new[] { "文字数は1文字です" }, Errors("300", "あい"));
            // This kana is hiragana but gets its own message, so it is barred by a separate rule
            // rather than by the character set.
            Assert.Equal(new[] { "わナンバーの車両は登録できません" }, Errors("300", "わ"));
            Assert.Equal(new[] { "使用できるのは半角英大文字とひらがなのみです" }, Errors("300", "ア"));
            // Lowercase letters are refused, so only uppercase letters pass.
            Assert.Equal(new[] { "使用できるのは半角英大文字とひらがなのみです" }, Errors("300", "a"));
        }

        [Fact]
        public void ClassNumberAcceptsOneToThreeUppercaseOrDigitsAndRefusesReWithTheBarredHeaders()
        {
            Assert.Empty(Errors("3", "あ"));
            Assert.Empty(Errors("30A", "あ"));
            Assert.Empty(Errors("480", "あ"));
            Assert.Empty(Errors("470", "れ"));
            // Two characters with れ pass, so the barred headers apply only when a third character
            // follows, as in the loop below.
            Assert.Empty(Errors("48", "れ"));
            Assert.Equal(new[] { "値を入力してください" }, Errors("", "あ"));
            Assert.Equal(new[] { "文字数は1～３文字までです" }, Errors("3000", "あ"));
            Assert.Equal(new[] { "使用できるのは半角英大文字と半角数字のみです" }, Errors("30a", "あ"));
            // Each header plus "0" with れ fails with exactly the combination message, while "480"
            // with あ passes above, so the refusal needs both parts.
            foreach (var header in new[] { "48", "49", "58", "59", "68", "69", "78", "79" })
            {
                Assert.Equal(new[] { "登録できない「かな」と「分類番号」の組み合わせです" }, Errors(header + "0", "れ"));
            }
        }

        [Fact]
        public void ParkingInfoNeedsTheEntryKeyOnlyWhenTheNumberIsUnknown()
        {
            // Checks all properties and discards the messages; only pass or fail matters here.
            static bool Valid(ParkingInfoReqestModel m) => Validator.TryValidateObject(m, new ValidationContext(m), new List<ValidationResult>(), true);

            Assert.True(Valid(new ParkingInfoReqestModel { ParkingId = 1, Place = "品川", ClassNumber = "300", Kana = "あ", Number = "1234" }));
            Assert.True(Valid(new ParkingInfoReqestModel { ParkingId = 1, Key = "K101" }));
            // A partial plate with no Key fails.
            Assert.False(Valid(new ParkingInfoReqestModel { ParkingId = 1, Place = "品川" }));
        }
    }
}
