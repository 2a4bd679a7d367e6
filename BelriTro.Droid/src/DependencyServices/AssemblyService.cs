/*
 * Android implementation of the device service. It reads the secure Android ID, recolors the
 * status bar through the activity that MainActivity keeps in Instance, and reports the system
 * navigation bar height in screen units.
 */
using Android.Provider;
using BelriTro.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelriTro.Droid.DependencyServices
{
    public class AssemblyService : IAssemblyService
    {
        public string GetDeviceID()
        {
            return Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }

        public void SetStatusBarColor(Color color)
        {
            // The null-conditional skips the call while no activity has been created yet.
            MainActivity.Instance?.Window.SetStatusBarColor(color.ToAndroid());
        }

        public int GetNavigationBarHeight()
        {
            var resources = Android.App.Application.Context.Resources;
            // A lookup that finds no such resource returns 0, which yields a height of 0. For
            // example, 126 px at density 3.0 gives 42.
            var id = resources.GetIdentifier("navigation_bar_height", "dimen", "android");
            // ピクセルを画面の単位（DIP）に直す
            return id > 0 ? (int)(resources.GetDimensionPixelSize(id) / resources.DisplayMetrics.Density) : 0;
        }

        /// <summary>
        /// 切り欠きの高さはiOSだけが使う
        /// </summary>
        public int GetCutoutBarHeight()
        {
            return 0;
        }
    }
}
