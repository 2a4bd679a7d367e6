/*
 * Code-behind for a page whose XAML is compiled at build time; the constructor only loads that
 * declared layout.
 */
using BelriTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceTicketImageSelectionPage : ContentPage
    {
        public ServiceTicketImageSelectionPage()
        {
            InitializeComponent();
        }
    }
}
