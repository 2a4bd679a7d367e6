/*
 * Tokenizes card details. It serializes CardInfo to JSON and encrypts it with the configured RSA
 * public key. It then posts the Base64 ciphertext with the configured shop id to the token API URL
 * and maps the response to TokenOutput.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BelriTro.Helpers;
using BelriTro.Services.GMOPGLib.Inputs;
using BelriTro.Services.GMOPGLib.Outputs;

namespace BelriTro.Services.GMOPGLib
{
    /// <summary>
    /// カード情報をトークンサービスの公開鍵で暗号化して送り、トークンを受け取ります
    /// </summary>
    public class TokenApiService : ITokenApiService
    {
        /// <summary>
        /// One static client is shared by every instance and call, so no client is created per
        /// request.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        public async Task<TokenOutput> GetToken(CardInfo cardInfo)
        {
            var settings = AppSettings.Instance;
            var encrypted = CryptionUtils.RSAEncrypt(settings.TokenPublicKey, JsonConvert.SerializeObject(cardInfo));
            var request = new
            {
                encrypted = Convert.ToBase64String(encrypted),
                shopId = settings.TokenShopId
            };
            var response = await _httpClient.PostAsync(settings.TokenApiUrl, JsonUtils.ConvertDtoToHttpContent(request));
            return JsonUtils.ConvertResponseToModel<TokenOutput>(response);
        }
    }
}
