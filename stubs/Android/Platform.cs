// Stands in for Xamarin.Forms.Platform.Android's activity, renderer base and colour conversion.
// The activity hosts the app and collects the alerts and action sheets that pages send; the text
// screen shows them in place of the renderers.
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private readonly List<object> _dialogs = new List<object>();

        internal Application Application { get; private set; }

        /// <summary>
        /// The open alerts (AlertArguments) and action sheets (ActionSheetArguments), the newest last.
        /// </summary>
        internal List<object> Dialogs
        {
            get
            {
                lock (_dialogs) return new List<object>(_dialogs);
            }
        }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => AddDialog(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => AddDialog(args));
        }

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            Application = application;
            application.DescendantAdded += (sender, e) =>
            {
                if (e.Element is Page page)
                {
                    page.IsPlatformEnabled = true;
                }
            };
            if (application.MainPage != null)
            {
                application.MainPage.IsPlatformEnabled = true;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            Application?.SendStart();
        }

        protected override void OnPause()
        {
            Application?.SendSleep();
            base.OnPause();
        }

        public override void OnBackPressed()
        {
            if (Application?.MainPage?.SendBackButtonPressed() == true)
            {
                return;
            }
            base.OnBackPressed();
        }

        public override void Finish()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            base.Finish();
        }

        internal void CloseDialog(object dialog)
        {
            lock (_dialogs) _dialogs.Remove(dialog);
        }

        private void AddDialog(object dialog)
        {
            lock (_dialogs) _dialogs.Add(dialog);
        }
    }

    /// <summary>
    /// The renderer of a view of the app, registered with [assembly: ExportRenderer(typeof(TheView),
    /// typeof(TheRenderer))]. The text screen creates it (with the activity as its context) when the
    /// view first shows; a renderer that overrides OnScan is the view's camera, and gets what
    /// `scan TEXT` reads.
    /// </summary>
    public abstract class ViewRenderer
    {
        protected ViewRenderer(global::Android.Content.Context context) => Context = context;

        protected global::Android.Content.Context Context { get; }

        public VisualElement Element { get; internal set; }

        protected internal virtual void OnScan(string text)
        {
        }
    }

    public abstract class ViewRenderer<TView> : ViewRenderer where TView : View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public new TView Element => (TView)base.Element;
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            var argb = ((int)(color.A * 255) << 24) | ((int)(color.R * 255) << 16) | ((int)(color.G * 255) << 8) | (int)(color.B * 255);
            return new global::Android.Graphics.Color(argb);
        }
    }
}
