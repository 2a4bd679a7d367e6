/*
 * Builds a XAML-compiled content view and a Frame subclass with a bindable Elevation value that
 * defaults to 4.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HasBackButtonMelveRenParkView : ContentView
    {
        public HasBackButtonMelveRenParkView()
        {
            // Builds the elements declared in the view's XAML, so named children are usable only
            // after this call.
            InitializeComponent();
        }
    }

    public class MaterialFrame : Frame
    {
        public static BindableProperty ElevationProperty =
            BindableProperty.Create("Elevation", typeof(float), typeof(MaterialFrame), 4.0f);

        /// <summary>
        /// Reads and writes through ElevationProperty, so bindings, styles and code setters share
        /// one stored value.
        /// </summary>
        public float Elevation
        {
            get { return (float)base.GetValue(ElevationProperty); }
            set { base.SetValue(ElevationProperty, value); }
        }
    }
}
