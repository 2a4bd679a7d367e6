/*
 * Holds the same four plate parts as the validated plate model but has no validation attributes,
 * so any strings pass.
 */
#pragma warning disable CS1591
using BelriTroApi.Annotations;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// ナンバープレート情報 値違反確認なし
    /// </summary>
    public class LicensePlateNonVaridReqestModel
    {
        public string Place { get; set;}
        public string ClassNumber { get; set;}
        public string Kana { get; set;}
        public string Number { get; set;}
    }

    
}
