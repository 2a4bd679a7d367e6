/*
 * Code-behind for the card entry page; the constructor only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardInformationInputPage : ContentPage
    {
        public CreditCardInformationInputPage()
        {
            InitializeComponent();
        }
    }
}
