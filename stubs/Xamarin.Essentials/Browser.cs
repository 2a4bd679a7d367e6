// Stands in for Xamarin.Essentials' Browser and Launcher on the phone: the phone's browser prints
// the address it opens, and loads an http page on this machine as a browser would.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        private static readonly HttpClient _client = new HttpClient();

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        public static async Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.Out.WriteLine($"browser: {uri}");
            if (uri.Scheme == Uri.UriSchemeHttp && uri.IsLoopback)
            {
                try
                {
                    (await _client.GetAsync(uri)).Dispose();
                }
                catch (HttpRequestException)
                {
                    // The browser shows its error page; the app goes on.
                }
            }
        }
    }

    public static class Launcher
    {
        /// <summary>
        /// Only the browser is installed: an http or https address opens in it, any other fails.
        /// </summary>
        public static async Task<bool> TryOpenAsync(string uri)
        {
            if (!Uri.TryCreate(uri, UriKind.Absolute, out var address)
                || (address.Scheme != Uri.UriSchemeHttp && address.Scheme != Uri.UriSchemeHttps))
            {
                return false;
            }
            await Browser.OpenAsync(address, BrowserLaunchMode.External);
            return true;
        }
    }
}
