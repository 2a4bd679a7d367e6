/*
 * One license entry read by Json.NET, which maps the JSON keys "name" and "license" to Name and
 * LicenseText.
 */
using Newtonsoft.Json;

namespace BelriTro.DependencyServices
{
    [JsonObject]
    public class LicenseModel
    {
        /// <summary>
        /// ライセンス名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// ライセンス詳細
        /// </summary>
        [JsonProperty(PropertyName = "license")]
        public string LicenseText { get; set; }
    }
}
