/*
 * Same inquiry payload as the first version, except that its plate uses the model without
 * validation attributes, so plate parts are taken as given.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels
{
#pragma warning disable CS1591
    /// <summary>
    /// お問い合わせ送信リクエストモデル v2
    /// </summary>
    public class HelpMeRegistReqestModelV2
    {
        public string InquiryItem { get; set; }
        public string ParkingName { get; set; }
        public string StartDateTime { get; set; }
        public string EndDateTime { get; set; }
        public string EntrantDateTime { get; set; }
        /// <summary>
        /// These plate fields have no checks, so, for example, a lowercase kana is not rejected.
        /// </summary>
        public LicensePlateNonVaridReqestModel LicensePlate { get; set; }
        public string NumberImage { get; set; }
        public IEnumerable<string> ServiceTicketImages { get; set; }
        public string Inquiry { get; set; }
        public string CustomerName { get; set; }
        [EmailAddress]
        public string MailAddress { get; set; }
    }
}
