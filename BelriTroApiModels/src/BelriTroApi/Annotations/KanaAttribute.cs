/*
 * Validates a one-character kana: listed hiragana pass, "わ" is rejected with its own message, and
 * anything else passes only if it is A–Z.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApi.Annotations;
/// <summary>
/// 指定した記号のみ許可
/// </summary>
public class KanaAttribute : ValidationAttribute
{
    private string[] AllowKanas { get; set; }
                    = new string[] { "あ", "い", "う", "え", "お", "か", "き", "く", "け", "こ", "さ", "し", "す", "せ", "そ", "た", "ち", "つ", "て", "と", "な", "に", "ぬ",
                                    "ね", "の", "は", "ひ", "ふ", "へ", "ほ", "ま", "み", "む", "め", "も", "や", "ゆ", "よ",  "ら", "り", "る", "れ", "ろ", "を", "ん"};

    protected override ValidationResult? IsValid(
        object? value, ValidationContext validationContext)
    {

        var str = value as string;
        // 整合性チェック
        if (string.IsNullOrEmpty(str))
        {
            return new ValidationResult("値を入力してください");
        }
        if (str.Length != 1)
        {
            return new ValidationResult("文字数は1文字です");
        }

        if (AllowKanas.Contains(str))
        {
            return ValidationResult.Success;
        }

        // "わ" is not in the allowed list, so it reaches this check and gets a specific message.
        if (str == "わ")
        {
            return new ValidationResult("わナンバーの車両は登録できません");
        }

        // 半角英大文字かひらがなのみ
        if (!Regex.IsMatch(str, @"[A-Z]"))
        {
            // With exactly one character, the unanchored pattern matches only A–Z; for example,
            // "b" or "1" fails here.
            return new ValidationResult("使用できるのは半角英大文字とひらがなのみです");
        }

        return ValidationResult.Success;

    }
}
