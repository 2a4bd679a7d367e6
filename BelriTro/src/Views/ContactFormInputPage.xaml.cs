/*
 * Code-behind for a Xamarin.Forms page laid out in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace BelriTro.Views
{
    public partial class ContactFormInputPage : ContentPage
    {
        public ContactFormInputPage()
        {
            // Builds the XAML-declared controls before any are used.
            InitializeComponent();
        }
    }
}
