/*
 * Android launch activity that starts Xamarin.Forms and hands the shared App an initializer that
 * registers the Android implementations of the platform services. It is portrait only. It declares
 * the listed configuration changes as handled, so Android does not recreate the activity for them.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using BelriTro.DependencyServices;
using BelriTro.Droid.DependencyServices;
using BelriTro.Models;
using Prism;
using Prism.Ioc;

namespace BelriTro.Droid
{
    [Activity(Label = "BelriTro", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// 表示中のアクティビティ（ステータスバーの色を変えるため）
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set before the app loads so that AssemblyService.SetStatusBarColor can reach the
            // window once pages start; each new instance replaces the previous one.
            Instance = this;

            // Forms has to be initialized before LoadApplication builds the App, whose pages
            // depend on it.
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App(new AndroidInitializer()));
        }
    }

    /// <summary>
    /// 端末固有のサービスを登録します
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Each interface resolves to one shared instance for the lifetime of the container.
            containerRegistry.RegisterSingleton<ILoggerFacade, NLogLogger>();
            containerRegistry.RegisterSingleton<IStorageService, StorageService>();
            containerRegistry.RegisterSingleton<IImageCompressionService, ImageCompressionService>();
            containerRegistry.RegisterSingleton<IAssemblyService, AssemblyService>();
        }
    }
}
