// Stands in for the parts of Mono.Android that BelriTro.Droid calls besides graphics: the application
// context with the app's assets and resources, activities, bundles, the secure settings and the
// resource id manager.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// The resource ids are constants of the head itself, so there is nothing to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's assets: the assets folder beside the head's output, as the package holds it.
    /// </summary>
    public class AssetManager
    {
        public Stream Open(string fileName)
            => File.OpenRead(System.IO.Path.Combine(AppContext.BaseDirectory, "assets", fileName));
    }

    /// <summary>
    /// The phone's screen (1080 x 2340 pixels at density 3) and the system bars' dimensions.
    /// </summary>
    public class Resources
    {
        private static readonly string[] SystemDimens = { "status_bar_height", "navigation_bar_height" };
        private static readonly int[] SystemDimenDips = { 24, 48 };
        private const int SystemDimenBase = 0x01050000;

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 2340, Density = 3f };

        /// <summary>
        /// Only the system ("android") dimensions of the bars are known; anything else is 0, as
        /// Android answers for a missing resource.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var index = Array.IndexOf(SystemDimens, name);
            return defType == "dimen" && defPackage == "android" && index >= 0 ? SystemDimenBase + index : 0;
        }

        public int GetDimensionPixelSize(int id)
        {
            var index = id - SystemDimenBase;
            if (index < 0 || index >= SystemDimenDips.Length)
            {
                throw new NotFoundException($"Resource ID #0x{id:x}");
            }
            return (int)(SystemDimenDips[index] * DisplayMetrics.Density);
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }
    }
}

namespace Android.Content
{
    public class ContentResolver
    {
    }

    public abstract class Context
    {
        private static readonly Res.AssetManager AssetManager = new Res.AssetManager();
        private static readonly Res.Resources SystemResources = new Res.Resources();
        private static readonly ContentResolver Resolver = new ContentResolver();

        public virtual Res.AssetManager Assets => AssetManager;

        public virtual Res.Resources Resources => SystemResources;

        public virtual ContentResolver ContentResolver => Resolver;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The device id is 16 hex digits, fixed for this machine and user.
            /// </summary>
            public static string GetString(Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }
                using var sha = SHA256.Create();
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            }
        }
    }
}

namespace Android.Views
{
    public class Window
    {
        public Graphics.Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Graphics.Color color) => StatusBarColor = color;
    }
}

namespace Android.App
{
    public class Application : Content.Context
    {
        public static Content.Context Context { get; } = new Application();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }

        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    /// <summary>
    /// An activity: the phone creates it and calls OnCreate, OnStart and OnResume on its main
    /// thread; the back key calls OnBackPressed, which finishes it.
    /// </summary>
    public class Activity : Content.Context
    {
        public Views.Window Window { get; } = new Views.Window();

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        /// <summary>
        /// Called when the activity leaves the screen; here only when it finishes.
        /// </summary>
        protected virtual void OnPause()
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                OnPause();
            }
        }

        internal void Launch()
        {
            OnCreate(null);
            OnStart();
            OnResume();
        }
    }
}
