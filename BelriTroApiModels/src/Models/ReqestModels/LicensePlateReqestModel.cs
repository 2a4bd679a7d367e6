/*
 * License plate input whose parts are checked by attributes; the class number check also reads
 * Kana.
 */
#pragma warning disable CS1591
using BelriTroApi.Annotations;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// ナンバープレート情報
    /// </summary>
    public class LicensePlateReqestModel
    {
        /// <summary>
        /// Place must be 1–10 characters and contain no ASCII character from "!" to "~", which
        /// covers digits and Latin letters.
        /// </summary>
        [MinLength(1)]
        [MaxLength(10)]
        [RegularExpression(@"^(?!.*[!-~0-9a-zA-Z]).*$", ErrorMessage = "英数字と記号は使用できません")]
        public string Place { get; set;}
        
        [ClassNumber(nameof(Kana))]
        public string ClassNumber { get; set;}
        
        [Kana]
        public string Kana { get; set;}

        /// <summary>
        /// Number allows only one to four digits.
        /// </summary>
        [MinLength(1)]
        [MaxLength(4)]
        [RegularExpression(@"^[0-9]+$", ErrorMessage = "入力できるのは数字のみです。")]
        public string Number { get; set;}
    }

    
}
