/*
 * Page whose XAML layout is compiled at build time and loaded by InitializeComponent in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LicensePlateInputPage : ContentPage
    {
        public LicensePlateInputPage()
        {
            InitializeComponent();
        }
    }
}
