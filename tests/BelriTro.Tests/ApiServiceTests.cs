/*
 * Runs a small HTTP server on a free loopback port that answers each request with the status and
 * body written in its path, and calls ApiService against it. The server counts requests per path,
 * so the retry test can check how often each address was fetched. The first test maps statuses to
 * the exception types ApiService throws; the second shows that a body that fails to parse is
 * fetched again, up to ApiRetryCount more times, while error statuses are not retried. Dispose
 * closes the listener, which ends the serving loop.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;
using Newtonsoft.Json;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// How ApiService turns the server's error statuses into exceptions, and which of them it retries.
    /// </summary>
    public class ApiServiceTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// xUnit makes a new instance for each test, so the counts start empty in each one.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> _calls = new ConcurrentDictionary<string, int>();
        private readonly string _url;

        /// <summary>
        /// The path is "/status/body"; "/flaky" answers a cut-off body twice, then a whole one.
        /// </summary>
        public ApiServiceTests()
        {
            // Port 0 lets the system choose a free port; the TcpListener is stopped again so that
            // HttpListener can take that port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            _url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            _listener.Prefixes.Add(_url);
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    // Escaped characters such as braces and quotes are decoded, so a request for
                    // "/400/{"message":"bad"}" gives the path "400/{"message":"bad"}".
                    var path = WebUtility.UrlDecode(context.Request.Url.AbsolutePath).Trim('/');
                    var count = _calls.AddOrUpdate(path, 1, (_, n) => n + 1);
                    // Splitting at the first slash only keeps any slashes in the body; "flaky"
                    // instead answers 200 with the cut-off body "{" on calls one and two and a
                    // whole body from call three on.
                    var parts = path == "flaky" ? new[] { "200", count > 2 ? "{\"code\":1,\"message\":\"done\"}" : "{" } : path.Split('/', 2);
                    context.Response.StatusCode = int.Parse(parts[0]);
                    // A path with no body part, such as "401", answers an empty body.
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(parts.Length > 1 ? parts[1] : ""));
                    context.Response.Close();
                }
            });
        }

        public void Dispose() => _listener.Close();

        private Task<ErrorModel> Get(string path) => new ApiService().GetAsync<ErrorModel>(_url + path);

        [Fact]
        public async Task ErrorStatusesBecomeTheExceptionsThatTheScreensTellApart()
        {
            // ThrowsAsync needs the exact type: 400 and 409 give ServerShowErrorException with the
            // parsed message and the status, and 402 gives GMOErrorException carrying errInfo.
            Assert.Equal("bad", (await Assert.ThrowsAsync<ServerShowErrorException>(() => Get("400/{\"message\":\"bad\"}"))).Error.Message);
            Assert.Equal(HttpStatusCode.Conflict, (await Assert.ThrowsAsync<ServerShowErrorException>(() => Get("409/{}"))).HttpStatusCode);
            Assert.Equal("E92000001", (await Assert.ThrowsAsync<GMOErrorException>(() => Get("402/{\"errInfo\":\"E92000001\"}"))).Error.ErrInfo);
            // 401 gives AuthenticationException even with an empty body.
            await Assert.ThrowsAsync<AuthenticationException>(() => Get("401"));
            // 406 with a body that is not JSON still gives ServerErrorException with its status,
            // and 415 gives it with the parsed message.
            Assert.Equal(HttpStatusCode.NotAcceptable, (await Assert.ThrowsAsync<ServerErrorException>(() => Get("406/x"))).HttpStatusCode);
            Assert.Equal("odd", (await Assert.ThrowsAsync<ServerErrorException>(() => Get("415/{\"message\":\"odd\"}"))).Error.Message);
            // 500 gives exactly HttpStatusCodeException, and 200 returns the parsed model.
            Assert.Equal(HttpStatusCode.InternalServerError, (await Assert.ThrowsAsync<HttpStatusCodeException>(() => Get("500"))).HttpStatusCode);
            Assert.Equal(7, (await Get("200/{\"code\":7}")).Code);
        }

        [Fact]
        public async Task OnlyFailuresBesideTheServersStatusesAreRetriedAndOnlyApiRetryCountTimes()
        {
            var api = new ApiService();
            var payload = new ErrorModel();
            // Calls one and two get "{" and call three the whole body, so this passes only if
            // ApiRetryCount is at least 2.
            Assert.Equal("done", (await api.GetRetryUntilComplete<ErrorModel, ErrorModel>(_url + "flaky", payload, 1)).Message);
            // A body that never parses is fetched 1 + ApiRetryCount times before its Json.NET
            // error comes out; ThrowsAnyAsync also accepts the JSON exception types derived from
            // JsonException.
            await Assert.ThrowsAnyAsync<JsonException>(() => api.GetRetryUntilComplete<ErrorModel, ErrorModel>(_url + "200/{", payload, 1));
            // Error statuses come out at once, after a single call each, as the counts below
            // confirm.
            await Assert.ThrowsAsync<HttpStatusCodeException>(() => api.PostRetryUntilComplete<ErrorModel, ErrorModel>(_url + "500", payload, 1));
            await Assert.ThrowsAsync<ServerShowErrorException>(() => api.PostRetryUntilComplete<ErrorModel, ErrorModel>(_url + "400/{}", payload, 1));
            Assert.Equal(3, _calls["flaky"]);
            Assert.Equal(1 + AppSettings.Instance.ApiRetryCount, _calls["200/{"]);
            Assert.Equal(1, _calls["500"]);
            Assert.Equal(1, _calls["400/{}"]);
        }
    }
}
