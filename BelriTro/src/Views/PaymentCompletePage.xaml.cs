/*
 * Xamarin.Forms page whose constructor builds its controls from the paired XAML markup.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
    public partial class PaymentCompletePage : ContentPage
    {
        public PaymentCompletePage()
        {
            InitializeComponent();
        }
    }
}
