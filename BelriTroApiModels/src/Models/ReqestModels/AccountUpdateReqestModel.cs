using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// アカウント更新リクエスト
    /// </summary>
    public class AccountUpdateReqestModel
    {
        /// <summary>
        /// 名
        /// </summary>
        public string GivenName { get; set; }

        /// <summary>
        /// 姓
        /// </summary>
        public string FamilyName { get; set; }

        /// <summary>
        /// 郵便番号
        /// </summary>
        public string PostalCode { get; set; }

        /// <summary>
        /// 都道府県
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 市区町村
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 住所以下
        /// </summary>
        public string AddressLine { get; set; }

        /// <summary>
        /// 屋号
        /// </summary>
        public string Building { get; set; }

    }
}
