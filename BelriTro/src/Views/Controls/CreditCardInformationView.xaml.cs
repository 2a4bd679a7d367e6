/*
 * Xamarin.Forms content view whose layout comes from its compiled XAML, with no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardInformationView : ContentView
    {
        public CreditCardInformationView()
        {
            // Builds the controls declared in the XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
