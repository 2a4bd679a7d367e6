/*
 * Named character sets for Entry behaviors, with extension methods that test text against a set
 * and strip text down to it.
 */
using System.Text.RegularExpressions;

namespace BelriTro.Behaviors
{
    /// <summary>
    /// 入力欄に許可する文字の種類
    /// </summary>
    public enum RegexType
    {
        /// <summary>
        /// 半角英字と半角数字
        /// </summary>
        HankakuRomaAndNumber,
        /// <summary>
        /// 半角英字とひらがな
        /// </summary>
        HankakuRomaAndKana,
    }

    /// <summary>
    /// RegexTypeの判定
    /// </summary>
    public static class RegexTypeExtensions
    {
        /// <summary>
        /// Any value other than HankakuRomaAndNumber falls to letters plus the hiragana range. The
        /// result is a bare range list, so IsMatch can wrap it as ^[...]*$ and Restrict as [^...].
        /// For example, Restrict on "ab-1" with the first set gives "ab1".
        /// </summary>
        private static string Chars(RegexType regexType)
            => regexType == RegexType.HankakuRomaAndNumber ? "A-Za-z0-9" : "A-Za-zぁ-ゖ";

        /// <summary>
        /// 文字列がすべて指定の種類の文字か（空文字はtrue）
        /// </summary>
        public static bool IsMatch(this RegexType regexType, string text)
            => Regex.IsMatch(text ?? "", $"^[{Chars(regexType)}]*$");

        /// <summary>
        /// 指定の種類でない文字を除いた文字列
        /// </summary>
        public static string Restrict(this RegexType regexType, string text)
            => Regex.Replace(text ?? "", $"[^{Chars(regexType)}]", "");
    }
}
