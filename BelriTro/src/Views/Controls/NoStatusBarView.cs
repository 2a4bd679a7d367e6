using Xamarin.Forms;

namespace BelriTro.Views.Controls
{
    /// <summary>
    /// Adds nothing to ContentPage; its own type lets platform rendering hide the status bar.
    /// </summary>
    public class NoStatusBarView : ContentPage
    {
        public NoStatusBarView()
        {
        }
    }
}
