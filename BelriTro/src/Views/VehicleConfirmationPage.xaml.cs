/*
 * Code-behind for a Xamarin.Forms page that only builds its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BelriTro.Views {
    
    
    public partial class VehicleConfirmationPage : global::Xamarin.Forms.ContentPage {
        public VehicleConfirmationPage() {
            // Builds the controls declared in XAML; without this call the page shows nothing.
            this.InitializeComponent();
        }
    }
}
