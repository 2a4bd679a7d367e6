/*
 * Code-behind for a compiled XAML content view; its constructor only loads the markup through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailAuthenticationView : ContentView
    {
        public EmailAuthenticationView()
        {
            InitializeComponent();
        }
    }
}
