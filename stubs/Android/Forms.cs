// Stands in for Xamarin.Forms.Platform.Android's start: Forms.Init installs Xamarin.Forms'
// platform services (the main loop, timers, named sizes), the device's screen and the system
// resources, and registers the renderers that the app's assemblies export.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo(activity.Resources.DisplayMetrics);
            // The idiom is always Phone in this stub, whereas Xamarin.Forms on Android picks
            // Tablet when the screen's smallest width is large enough.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(Array.Empty<string>());
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            // As Android preloads the app package's assemblies, XAML finds those it names only by xmlns.
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try { System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(file); }
                catch (Exception e) when (e is BadImageFormatException || e is FileLoadException) { }
            }
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            private static readonly HttpClient Client = new HttpClient();
            private readonly global::Android.App.Activity _activity;

            public AndroidPlatformServices(global::Android.App.Activity activity) => _activity = activity;

            public bool IsInvokeRequired => !MainLoop.IsMainThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light in this stub; on Android Xamarin.Forms reads the theme from the
            /// system's night mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

            public Ticker CreateTicker() => new LoopTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using var md5 = MD5.Create();
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            }

            /// <summary>
            /// Android's text sizes in dips.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Client.GetStreamAsync(uri, cancellationToken);

            /// <summary>
            /// Throws in this stub, while Xamarin.Forms on Android returns the app's isolated
            /// storage, which it uses to cache downloaded images.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The text screen loads no images.");

            /// <summary>
            /// Only writes the uri to the console in this stub; on Android Xamarin.Forms opens it
            /// with a view intent.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.Out.WriteLine($"browser: {uri}");

            /// <summary>
            /// Runs the callback on the main thread after each interval until it returns false.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Tick()
                {
                    if (callback())
                    {
                        MainLoop.PostDelayed(interval, Tick);
                    }
                }
                MainLoop.PostDelayed(interval, Tick);
            }

            public void QuitApplication() => _activity.Finish();

            /// <summary>
            /// Nothing is drawn, so every view asks for one line of a phone's width.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
                => new SizeRequest(new Size(Math.Min(widthConstraint, Device.Info.ScaledScreenSize.Width), 40));
        }

        private class LoopTicker : Ticker
        {
            private bool _enabled;

            protected override void EnableTimer()
            {
                _enabled = true;
                Device.StartTimer(TimeSpan.FromMilliseconds(16), () =>
                {
                    if (_enabled)
                    {
                        SendSignals();
                    }
                    return _enabled;
                });
            }

            protected override void DisableTimer() => _enabled = false;
        }

        private class AndroidDeviceInfo : DeviceInfo
        {
            private readonly global::Android.Util.DisplayMetrics _metrics;

            public AndroidDeviceInfo(global::Android.Util.DisplayMetrics metrics)
            {
                _metrics = metrics;
                // Fixed at portrait in this stub; Android's DeviceInfo follows the phone's
                // orientation as it turns.
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);

            public override double ScalingFactor => _metrics.Density;
        }

        /// <summary>
        /// The device styles of Android's text appearances.
        /// </summary>
        private class ResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                void Add(string key, NamedSize size) => resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) } } };
                Add(Device.Styles.TitleStyleKey, NamedSize.Title);
                Add(Device.Styles.SubtitleStyleKey, NamedSize.Subtitle);
                Add(Device.Styles.BodyStyleKey, NamedSize.Body);
                Add(Device.Styles.CaptionStyleKey, NamedSize.Caption);
                Add(Device.Styles.ListItemTextStyleKey, NamedSize.Default);
                Add(Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small);
                return resources;
            }
        }
    }

    /// <summary>
    /// Registers a renderer (a subclass of ViewRenderer) for a view type of the app.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
