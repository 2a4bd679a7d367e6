/*
 * Xamarin.Forms page whose layout is defined entirely in its paired XAML.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
    public partial class RegisterCreditCardPage : ContentPage
    {
        public RegisterCreditCardPage()
        {
            // Builds the XAML-declared controls; named elements are null before this.
            InitializeComponent();
        }
    }
}
