/*
 * Code-behind whose constructor only loads this page's XAML layout, adding no behavior.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
    public partial class LicenseViewPage : ContentPage
    {
        public LicenseViewPage()
        {
            InitializeComponent();
        }
    }
}
