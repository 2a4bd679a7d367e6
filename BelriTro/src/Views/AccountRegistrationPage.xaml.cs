/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountRegistrationPage : ContentPage
    {
        public AccountRegistrationPage()
        {
            // Builds the XAML-defined controls; they exist only after this call.
            InitializeComponent();
        }
    }
}
