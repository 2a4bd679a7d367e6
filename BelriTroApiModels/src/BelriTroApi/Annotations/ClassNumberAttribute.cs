/*
 * Validates a plate's class number, alone and together with a sibling kana property named in the
 * constructor and read by reflection; checks run in order and the first failure is returned.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApi.Annotations;
/// <summary>
/// 分類番号の入力確認
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ClassNumberAttribute : ValidationAttribute
{
    /// <summary>
    /// 通知先
    /// </summary>
    public ClassNumberAttribute(string kanaPropName)
    {
        this.KanaPropName = kanaPropName;
    }
    private string KanaPropName { get; set; }
    private string[] NgClassHeaders { get; set; }
        = new string[] { "48", "49", "58", "59", "68", "69", "78", "79" };
    protected override ValidationResult IsValid(
        object value, ValidationContext validationContext)
    {
        // Reads the kana property from the validated object by name; a value that isn't a string
        // becomes null.
        var kana = (validationContext.ObjectType.GetProperty(this.KanaPropName)
                                .GetValue(validationContext.ObjectInstance, null)) as string;
        var str = value as string;
        // 整合性チェック
        if (string.IsNullOrEmpty(str))
        {
            return new ValidationResult("値を入力してください");
        }
        // An empty value is already caught above, so only values longer than three fail here.
        if (str.Length < 1 || str.Length > 3)
        {
            return new ValidationResult("文字数は1～３文字までです");
        }
        if (!Regex.IsMatch(str, @"^[A-Z0-9]+$"))
        {
            return new ValidationResult("使用できるのは半角英大文字と半角数字のみです");
        }
        // 特殊な入力の組み合わせをチェック
        // かな「れ」の場合で分類番号が先頭2桁「48|49|58|59|68|69|78|79」の場合はエラー
        if (kana == "れ" && str.Length == 3 && NgClassHeaders.Contains(str.Substring(0, 2)))
        {
            // Only three-character values are tested: with kana "れ", "483" fails on prefix "48",
            // while "48" or "A48" passes.
            return new ValidationResult("登録できない「かな」と「分類番号」の組み合わせです");
        }

        return ValidationResult.Success;

    }
}
