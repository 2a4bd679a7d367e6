/*
 * Inquiry submission payload holding inquiry text, parking and time details as strings, image data
 * and contact fields; only the mail address has a format check at this level.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels
{
#pragma warning disable CS1591
    /// <summary>
    /// お問い合わせ送信リクエストモデル
    /// </summary>
    public class HelpMeRegistReqestModel
    {
        public string InquiryItem { get; set; }
        public string ParkingName { get; set; }
        public string StartDateTime { get; set; }
        public string EndDateTime { get; set; }
        public string EntrantDateTime { get; set; }
        /// <summary>
        /// This plate type has validation attributes on its fields, unlike the plate in the V2
        /// inquiry model.
        /// </summary>
        public LicensePlateReqestModel LicensePlate { get; set; }
        public string NumberImage { get; set; }
        public IEnumerable<string> ServiceTicketImages { get; set; }
        public string Inquiry { get; set; }
        public string CustomerName { get; set; }
        [EmailAddress]
        public string MailAddress { get; set; }
    }
}
