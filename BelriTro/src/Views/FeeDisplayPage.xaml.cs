/*
 * Xamarin.Forms page code-behind whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
    public partial class FeeDisplayPage : ContentPage
    {
        public FeeDisplayPage()
        {
            // Builds the XAML-declared controls, which must exist before use.
            InitializeComponent();
        }
    }
}
