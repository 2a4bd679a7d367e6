/*
 * Collects relative API endpoint paths and builds full request URIs by prefixing
 * AppSettings.Instance.ApiUrlBase and stripping zero-width spaces. It also picks the store link
 * for the running platform. It turns an object's public properties into a URL query string,
 * recursing into class-typed properties with dotted key prefixes and swapping the first '&' for
 * '?'.
 */
using System;
using System.Net;
using System.Reflection;
using System.Text;
using Xamarin.Essentials;

namespace BelriTro.Helpers
{
    public static class UriHelper
    {
        /// <summary>
        /// These paths are relative to ApiUrlBase and are meant to be passed to GetUri.
        /// </summary>
        public const string ACCOUNT = "Account";
        public const string ACCOUNT_GET = "Account/GetV2";
        public const string ACCOUNT_TOKEN = "Account/token";
        public const string ACCOUNT_GETVERSION = "Account/GetVersion";
        public const string ACCOUNT_VERIFYCONFIRMAIL = "Account/VerifyConfirmMailV3";
        public const string ACCOUNT_SENDCONFIRMCODE = "Account/SendConfirmCode";
        public const string ACCOUNT_VEHICLE = "Account/Vehicle";
        public const string ACCOUNT_SENDLOGINCONFIRMCODE = "Account/SendLoginConfirmCode";
        public const string ACCOUNT_VERIFYLOGINCONFIRMCODE = "Account/VerifyLoginConfirmCode";
        public const string ACCOUNT_CHANGEMAILADDRESS = "Account/ChangeMailAddress";
        public const string ACCOUNT_SENDCHANGEMAILCONFIRMCODE = "Account/SendChangeMailConfirmCode";
        public const string ACCOUNT_GETPAYMENTHISTORIES = "Account/GetPaymentHistories";

        public const string INOUT_SEARCHBYNUMBER = "InOut/SearchByNumberV2";
        public const string INOUT_SEARCHBYTIME = "InOut/SearchByTimeV2";
        public const string INOUT_SEARCHBYLICENSEPLATE = "InOut/SearchByLicensePlateV2";
        public const string INOUT_GETIMAGE = "InOut/GetImage";
        public const string INOUT_GETIMAGE_URL = "InOut/GetImageByUrl";

        public const string PARKING_SEARCHBYPOSITION = "Parking/SearchByPositionV3";
        public const string PARKING_PARKINGFEELISTURL = "Parking/ParkingFeelistUrl";
        public const string PARKING_PARKINGINFO = "Parking/ParkingInfo";


        public const string PAYMENT_PARKINGFEEANDTRYCHECKOUT = "Payment/ParkingFeeAndTryCheckoutV4";

        public const string PAYMENT_SERVICETICKET = "Payment/ServiceTicketV4";

        public const string PAYMENT_UNPAIDDATA = "Payment/UnpaidDataV7";

        public const string PAYMENT_EXECCARD = "Payment/EntryExecTranV5";

        public const string PAYMENT_EXECLINE = "Payment/EntryExecTranLinepayV5";

        public const string PAYMENT_EXECMERPAY = "Payment/EntryExecTranMerpayV5";

        public const string PAYMENT_EXECPAYPAY = "Payment/EntryExecTranPaypayV5";

        public const string PAYMENT_GETGMOSTATUS = "Payment/GetGmoStatus";

        public const string PAYMENT_SAVEMEMBERCARD = "Payment/SaveMemberCard";

        public const string PAYMENT_SEARCHCARD = "Payment/SearchCard";

        public const string PAYMENT_DELETECARD = "Payment/DeleteCard";

        public const string PAYMENT_EXECMEMBER = "Payment/MemberExecTranV5";

        public const string PAYMENT_ISSUERECEIPT = "Payment/IssueReceipt";

        public const string PUSHNOTIFICATION_REGISTDEVICETOKEN = "PushNotification/RegistDeviceToken";
        public const string PUSHNOTIFICATION_REMOVEDEVICETOKEN = "PushNotification/RemoveDeviceToken";
        public const string PUSHNOTIFICATION_GETPUSHHISTORIES = "PushNotification/GetHistories";

        public const string HELPME_GETCONTACTITEMS = "HelpMe/GetContactItems";

        public const string HELPME_REGISTHELPME = "HelpMe/RegistHelpMeV2";

        /// <summary>
        /// iOS gets AppStoreUrl, and every other platform, not only Android, gets GooglePlayUrl.
        /// </summary>
        public static string GetStoreUri()
            => Xamarin.Forms.Device.RuntimePlatform.Equals(Xamarin.Forms.Device.iOS)
                ? AppSettings.Instance.AppStoreUrl : AppSettings.Instance.GooglePlayUrl;

        public static string GetStoreAppUri()
        {
            // Platforms other than iOS and Android get an empty string.
            string storeAppUri = "";

            if (Xamarin.Forms.Device.RuntimePlatform.Equals(Xamarin.Forms.Device.iOS))
            {
                // ストアで検索すると実際はもっと文字列が長いのですが、アプリIDだけで開くようです
                storeAppUri = "https://itunes.apple.com/jp/app/idAPP_STORE_ID?mt=8";
            }
            else if (Xamarin.Forms.Device.RuntimePlatform.Equals(Xamarin.Forms.Device.Android))
            {
                // Appends the running app's package name as the id query value after
                // GooglePlayUrl.
                storeAppUri = AppSettings.Instance.GooglePlayUrl + "details?id=" + AppInfo.PackageName;
            }


            return storeAppUri;
        }

        /// <summary>
        /// The path is joined with no separator added, so ApiUrlBase must already end with the one
        /// the path needs. Any U+200B zero-width spaces in either part are removed.
        /// </summary>
        public static string GetUri(string path)
            => (AppSettings.Instance.ApiUrlBase + path).Replace("\u200B", "");

        /// <summary>
        /// The refresh token goes into the path as is, without URL encoding, between "Account/" and
        /// "/refresh".
        /// </summary>
        public static string CreateRefreshTokenApiUri(string refreshToken)
            => (AppSettings.Instance.ApiUrlBase + "Account/" + refreshToken + "/refresh").Replace("\u200B", "");

        public static string ToQueryString<T>(this T @this) where T : class
        {
            var stringBuilder = ToQueryString(@this, "");

            if (stringBuilder.Length > 0)
            {
                // Each fragment starts with '&', so replacing the first character turns "&a=1&b=2"
                // into "?a=1&b=2". An object with nothing to emit gives an empty string with no
                // '?'.
                stringBuilder[0] = '?';
            }

            return stringBuilder.ToString();
        }

        private static StringBuilder ToQueryString<T>(this T obj, string prefix = "") where T : class
        {
            var stringBuilder = new StringBuilder();

            // Reads public instance properties by reflection, in whatever order GetProperties
            // returns them, which .NET does not guarantee.
            foreach (var prop in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Null properties are skipped entirely, so no key appears for them.
                if (prop.GetValue(obj, null) == null)
                {
                    continue;
                }
                var val = prop.GetValue(obj, null);

                // Arrays emit one pair per element under a repeated key. DateTime elements use
                // Constants.DATE_JSON_FORMAT, and other elements use their ToString.
                if (val is DateTime[])
                {
                    foreach (var i in val as DateTime[])
                    {
                        stringBuilder.Append("&" + prefix + prop.Name + "=" + WebUtility.UrlEncode(i.ToString(Common.Constants.DATE_JSON_FORMAT)));
                    }
                }
                else if (val is Array)
                {
                    foreach (var i in val as Array)
                    {
                        stringBuilder.Append("&" + prefix + prop.Name + "=" + WebUtility.UrlEncode(i.ToString()));
                    }
                }
                else if (prop.PropertyType == typeof(string))
                {
                    // Strings are emitted even when empty, giving "&Name=".
                    stringBuilder.Append("&" + prefix + prop.Name + "=" + WebUtility.UrlEncode(val.ToString()));
                }
                else if (prop.PropertyType == typeof(DateTime) &&
                    !val.Equals(Activator.CreateInstance(prop.PropertyType)))
                {
                    // Reached only when the value differs from default(DateTime), that is
                    // DateTime.MinValue.
                    stringBuilder.Append("&" + prefix + prop.Name + "=" + WebUtility.UrlEncode(((DateTime)val).ToString(Common.Constants.DATE_JSON_FORMAT)));
                }
                else if (prop.PropertyType.IsValueType &&
                    !val.Equals(Activator.CreateInstance(prop.PropertyType)))
                {
                    // Value types equal to their default, such as 0 or false, add no pair. A
                    // Nullable property holding 0 is still emitted, because
                    // Activator.CreateInstance returns null for a Nullable type and 0 does not
                    // equal null.
                    stringBuilder.Append("&" + prefix + prop.Name + "=" + WebUtility.UrlEncode(val.ToString()));
                }
                else if (prop.PropertyType.IsClass)
                {
                    // Any other class-typed value recurses with the property name and a dot as
                    // prefix, so a Filter property whose Name is x gives Filter.Name=x.
                    stringBuilder.Append(ToQueryString(val, prefix + prop.Name + "."));
                }
            }

            return stringBuilder;
        }
    }
}
