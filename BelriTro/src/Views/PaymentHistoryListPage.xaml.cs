/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentHistoryListPage : ContentPage
    {
        public PaymentHistoryListPage()
        {
            // Builds the XAML-defined controls, which must happen before any named element is
            // used.
            InitializeComponent();
        }
    }
}
