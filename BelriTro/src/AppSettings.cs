/*
 * Loads the app's configuration from a JSON file embedded in the assembly and exposes each value
 * as a read-only property. The static Instance creates an AppSettings on first access and caches
 * it for later reads. The constructor opens the embedded resource, parses it with Json.NET and
 * copies each key into its matching property, so values cannot change after construction.
 */
using Newtonsoft.Json.Linq;
using System.IO;
using System.Reflection;

namespace BelriTro
{
    public class AppSettings
    {
        private static AppSettings _instance;
        /// <summary>
        /// The first read sees a null field, builds the object and stores it through the
        /// assignment; later reads return that stored object.
        /// </summary>
        public static AppSettings Instance => _instance ?? (_instance = new AppSettings());
        public AppSettings()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // The name must match the embedded resource exactly; if no such resource exists,
            // GetManifestResourceStream returns null and the StreamReader constructor throws.
            using (var stream = assembly.GetManifestResourceStream($"BelriTro.settings.json"))
            using (var reader = new StreamReader(stream))
            {
                // The whole resource is read into one string before parsing, and malformed JSON
                // makes JObject.Parse throw.
                var jsonObj = JObject.Parse(reader.ReadToEnd());
                // Value<string> gives null when a key is absent.
                ApiUrlBase = jsonObj.Value<string>("apiUrlBase");
                ParkingIdForDebug = jsonObj.Value<int>("parkingIdForDebug");
                HowToUseAppUrl = jsonObj.Value<string>("howToUseAppUrl");
                ContactUsUrl = jsonObj.Value<string>("contactUsUrl");
                TermOfServiceUrl = jsonObj.Value<string>("termOfServiceUrl");
                ParkingAgreementUrl = jsonObj.Value<string>("parkingAgreementUrl");
                PrivacyPolicyUrl = jsonObj.Value<string>("privacyPolicyUrl");
                AboutUpdatesUrl = jsonObj.Value<string>("aboutUpdatesUrl");
                HowToConfirmUnpaidUrl = jsonObj.Value<string>("howToConfirmUnpaidUrl");
                AppStoreUrl = jsonObj.Value<string>("appStoreUrl");
                GooglePlayUrl = jsonObj.Value<string>("googlePlayUrl");
                TokenUserName = jsonObj.Value<string>("tokenUserName");
                TokenPassword = jsonObj.Value<string>("tokenPassword");
                VehicleListUpdateCount = jsonObj.Value<int>("vehicleListUpdateCount");
                SearchableCount = jsonObj.Value<int>("searchableCount");
                LoginTryableCount = jsonObj.Value<int>("loginTryableCount");
                PayableMinute = jsonObj.Value<int>("payableMinute");
                PaymentTimeoutMinute = jsonObj.Value<int>("paymentTimeoutMinute");
                // JSON key lookup is case-sensitive, so the file must spell this key with a
                // lowercase second "p".
                PayPayTimeoutMinute = jsonObj.Value<int>("paypayTimeoutMinute");
                // Unlike the minute-based timeouts above, this value is in seconds.
                CreditTimeoutSecond = jsonObj.Value<int>("creditTimeoutSecond");
                ApiRetryCount = jsonObj.Value<int>("apiRetryCount");
                TokenApiUrl = jsonObj.Value<string>("tokenApiUrl");
                TokenShopId = jsonObj.Value<string>("tokenShopId");
                TokenPublicKey = jsonObj.Value<string>("tokenPublicKey");
            }
        }
        /// <summary>
        /// Get-only auto-properties can be assigned only in the constructor, which keeps every
        /// setting fixed afterwards.
        /// </summary>
        public string ApiUrlBase { get; }
        public int ParkingIdForDebug { get; }
        public string HowToUseAppUrl { get; }
        public string ContactUsUrl { get; }
        public string TermOfServiceUrl { get; }
        public string ParkingAgreementUrl { get; }
        public string PrivacyPolicyUrl { get; }
        public string AboutUpdatesUrl { get; }
        public string HowToConfirmUnpaidUrl { get; }
        public string AppStoreUrl { get; }
        public string GooglePlayUrl { get; }
        public string TokenUserName { get; }
        public string TokenPassword { get; }
        public int SearchableCount { get; }
        public int LoginTryableCount { get; }
        public int VehicleListUpdateCount { get; }
        public int PayableMinute { get; }
        public int PaymentTimeoutMinute { get; }
        public int PayPayTimeoutMinute { get; }
        public int CreditTimeoutSecond { get; }
        public int ApiRetryCount { get; }
        public string TokenApiUrl { get; }
        public string TokenShopId { get; }
        public string TokenPublicKey { get; }
    }
}
