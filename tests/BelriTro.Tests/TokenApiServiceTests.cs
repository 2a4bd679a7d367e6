using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using BelriTro.Services.GMOPGLib;
using BelriTro.Services.GMOPGLib.Inputs;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// The card goes to the token service encrypted with its public key, and the token comes back.
    /// </summary>
    public class TokenApiServiceTests
    {
        [Fact]
        public async Task TheCardIsSentEncryptedForTheTokenServiceAndItsTokenIsRead()
        {
            var url = new Uri(AppSettings.Instance.TokenApiUrl);
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://{url.Authority}/");
            listener.Start();
            var card = new CardInfo { cardNo = "4111111111111111", expire = "2512", holderName = "TARO SUZUKI", securityCode = "123", tokenNumber = 1 };

            var answer = new TokenApiService().GetToken(card);
            var context = await listener.GetContextAsync();
            var request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            var reply = Encoding.UTF8.GetBytes("{\"resultCode\":[\"000\"],\"tokenObject\":{\"token\":[\"tok1\"]}}");
            context.Response.OutputStream.Write(reply);
            context.Response.Close();
            var output = await answer;

            Assert.Equal(url.AbsolutePath, context.Request.Url.AbsolutePath);
            Assert.Equal("tshop00000001", (string)request["shopId"]);
            using var rsa = RSA.Create();
            rsa.ImportFromPem(File.ReadAllText("token_private.pem"));
            var sent = JObject.Parse(Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String((string)request["encrypted"]), RSAEncryptionPadding.Pkcs1)));
            Assert.Equal("{\"cardNo\":\"4111111111111111\",\"expire\":\"2512\",\"holderName\":\"TARO SUZUKI\",\"securityCode\":\"123\",\"tokenNumber\":1}", sent.ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal("000", output.resultCode[0]);
            Assert.Equal("tok1", output.tokenObject.token[0]);
        }
    }
}
