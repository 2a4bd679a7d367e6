using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BelriTro.Common;

namespace BelriTro.Services
{
    /// <summary>
    /// Provides JSON serialization/deserialization helper methods.
    /// </summary>
    public sealed class JsonUtils
    {
       
        /// <summary>
        /// Returns the response itself when T is HttpResponseMessage; otherwise the body is read
        /// synchronously and deserialised.
        /// </summary>
        public static T ConvertResponseToModel<T>(
            HttpResponseMessage response)
            where T : class
        {

            // If no need to convert, return response
            if (typeof(T).Equals(typeof(HttpResponseMessage)))
            {
                return response as T;
            }

            try
            {
                // Convert response to string
                var stringResult = response.Content.ReadAsStringAsync().Result;

                var setting = new JsonSerializerSettings
                {
                    // Date conversion format setting
                    DateTimeZoneHandling = DateTimeZoneHandling.Local,

                    NullValueHandling = NullValueHandling.Ignore,

                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                };
                return JsonConvert.DeserializeObject<T>(stringResult, setting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Converting DTO to String format
        /// </summary>
        /// <typeparam name="T">DTO type</typeparam>
        /// <param name="dto">DTO instance</param>
        /// <returns>Converted string</returns>
        public static string ConvertDtoToStringt<T>(T dto)
        {
            try
            {
                var jsonSerializerSettings = new JsonSerializerSettings
                {
                    DateFormatString = Constants.DATE_JSON_FORMAT,
                    Formatting = Newtonsoft.Json.Formatting.Indented
                };
                // Request bodies use Constants.DATE_JSON_FORMAT for dates, which differs from the
                // default settings used in DeepCopy.
                return JsonConvert.SerializeObject(dto, Newtonsoft.Json.Formatting.Indented, jsonSerializerSettings);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Converting DTO to HttpContent format
        /// </summary>
        /// <typeparam name="T">DTO type</typeparam>
        /// <param name="dto">DTO instance</param>
        /// <returns>Converted HttpContent</returns>
        public static HttpContent ConvertDtoToHttpContent<T>(T dto)
        {
            return new StringContent(ConvertDtoToStringt(dto), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Deep copy dto
        /// </summary>
        public static T DeepCopy<T>(T dto)
        {
            var jsonstring = JsonConvert.SerializeObject(dto);
            return JsonConvert.DeserializeObject<T>(jsonstring);
        }
    }
}
