/*
 * Xamarin.Forms page code-behind whose constructor only builds the layout declared in XAML.
 */
using BelriTro.Services;
using Xamarin.Forms;
using BelriTro.ViewModels;

namespace BelriTro.Views
{
    public partial class EmailAuthenticationForRegistrationPage : ContentPage
    {
        public EmailAuthenticationForRegistrationPage()
        {
            // Creates the controls from the paired XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
