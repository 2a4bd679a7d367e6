/*
 * Page code-behind; its XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceiptPage : ContentPage
    {
        public SendReceiptPage()
        {
            // Builds the controls declared in XAML.
            InitializeComponent();
        }
    }
}
