/*
 * Code-behind that builds a Xamarin.Forms page from its paired XAML.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
    public partial class LicenseTopPage : ContentPage
    {
        public LicenseTopPage()
        {
            InitializeComponent();
        }
    }
}
