/*
 * Models the request for the parking-lot information lookup, identifying a car either by the entry
 * key or by the plate number split into parts (place, class number, kana, serial number).
 * Attributes limit each plate part's length, and Validate adds a cross-field rule that the
 * attributes cannot express.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 駐車場情報取得APIのリクエスト
    /// </summary>
    public class ParkingInfoReqestModel : IValidatableObject
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        [CustomRequired]
        public int ParkingId { get; set; }

        /// <summary>
        /// 入庫Key
        /// 車番が不明の場合は必須
        /// 乗車券 or バーコードで取得できる
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 陸運支局
        /// </summary>
        [MinLength(1)]
        [MaxLength(4)]
        public string Place { get; set; }

        /// <summary>
        /// 分類番号
        /// </summary>
        [StringLength(3)]
        public string ClassNumber { get; set; }

        /// <summary>
        /// かな
        /// </summary>
        [StringLength(1)]
        public string Kana { get; set; }

        /// <summary>
        /// 連番
        /// </summary>
        [MinLength(1)]
        [MaxLength(4)]
        public string Number { get; set; }

        /// <summary>
        /// 車番が無い場合だけ入庫Keyを必須とする
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Only Number decides whether the plate is present, so Key is still required when
            // other plate parts are filled but Number is not. Empty strings count as missing, just
            // like null.
            if (string.IsNullOrEmpty(Number) && string.IsNullOrEmpty(Key))
            {
                // Borrows RequiredAttribute's standard message formatted with "Key", so this
                // failure reads like an ordinary required-field error and is attached to the Key
                // member.
                yield return new ValidationResult(new RequiredAttribute().FormatErrorMessage(nameof(Key)), new[] { nameof(Key) });
            }
        }
    }
}
