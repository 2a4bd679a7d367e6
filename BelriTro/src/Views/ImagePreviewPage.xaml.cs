/*
 * Code-behind for a XAML page whose markup is compiled ahead of time rather than parsed at
 * runtime.
 */
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePreviewPage : Controls.NoStatusBarView
    {
        public ImagePreviewPage()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
