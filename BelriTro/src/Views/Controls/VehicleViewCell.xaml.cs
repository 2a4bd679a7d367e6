/*
 * A Grid whose content comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleViewCell : Grid
    {
        public VehicleViewCell()
        {
            // Builds the children declared in the XAML; without it the grid stays empty.
            this.InitializeComponent();
        }
    }
}
