/*
 * Code-behind for a reusable content view whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleInformationView : ContentView
    {
        public VehicleInformationView()
        {
            // Without this call the XAML-defined children are never created and the view stays
            // empty.
            InitializeComponent();
        }
    }
}
