/*
 * Xamarin.Forms page with no logic of its own; constructing it only builds the controls declared
 * in its XAML.
 */
using BelriTro.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    public partial class EmailAuthenticationForLoginPage : ContentPage
    {
        public EmailAuthenticationForLoginPage()
        {
            InitializeComponent();
        }
    }
}
