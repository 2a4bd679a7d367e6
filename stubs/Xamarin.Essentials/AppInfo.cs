// Stands in for Xamarin.Essentials' AppInfo and Clipboard on the phone: the package name and
// version of the app the phone runs (set by the phone), and the phone's clipboard.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName { get; set; }

        public static string VersionString { get; set; }
    }

    public static class Clipboard
    {
        private static string _text;

        public static bool HasText => !string.IsNullOrEmpty(_text);

        public static Task SetTextAsync(string text)
        {
            _text = text;
            return Task.CompletedTask;
        }
    }
}
