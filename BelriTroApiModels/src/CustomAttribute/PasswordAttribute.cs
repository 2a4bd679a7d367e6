/*
 * Checks a password in stages: its length must be 8 to 128, then each character must be an ASCII
 * lowercase letter, uppercase letter, digit or listed symbol, and finally at least one lowercase
 * letter, one uppercase letter and one digit must appear, reported in that order.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.CustomAttribute;

public class PasswordAttribute : ValidationAttribute
{
    const string _alphabets = "abcdefghijklmnopqrstuvwxyz";
    const string _numbers = "0123456789";
    const string _symbols = @"!""#$%&'(,)*+,-./:;<=>?@[\]^_`{|}~"; //シングルクォーテーションはここに入れて使目。

    const string ErrorMinLength = "パスワードは8文字以上にしてください。";
    const string ErrorMaxLength = "パスワードは128文字以下にしてください。";
    const string ErrorInvalidChar = "パスワードに使用できない文字が含まれています。";
    const string ErrorNoSmallChar = "パスワードには半角英小文字を1文字以上含めてください。";
    const string ErrorNoBigChar = "パスワードには半角英大文字を1文字以上含めてください。";
    const string ErrorNoNumberChar = "パスワードには半角数字を1文字以上含めてください。";

    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        //値がnull
        if (value is not string s)
        {
            // Null or non-string values get the minimum-length message, not a separate required
            // message.
            return new ValidationResult(ErrorMinLength);
        }

        //文字数が8未満
        if (s.Length < 8)
        {
            return new ValidationResult(ErrorMinLength);
        }

        //文字数が128より大きい
        if (s.Length > 128)
        {
            return new ValidationResult(ErrorMaxLength);
        }

        var hasSmall = false;
        var hasBig = false;
        var hasNumber = false;
        // Any other character, such as a space or a non-ASCII letter, ends the loop at once with
        // the invalid-character error, before the class checks below run.
        foreach (var ch in s)
        {
            if (_alphabets.Contains(ch)) hasSmall = true;
            else if (_alphabets.ToUpper().Contains(ch)) hasBig = true;
            else if (_numbers.Contains(ch)) hasNumber = true;
            else if (!_symbols.Contains(ch)) return new ValidationResult(ErrorInvalidChar);
        }

        // With "abcdefg1" this check passes and the next one fails for want of an uppercase
        // letter, while "Abcdefg1" passes all three.
        if (!hasSmall) return new ValidationResult(ErrorNoSmallChar);
        if (!hasBig) return new ValidationResult(ErrorNoBigChar);
        if (!hasNumber) return new ValidationResult(ErrorNoNumberChar);

        return ValidationResult.Success;
    }
}
