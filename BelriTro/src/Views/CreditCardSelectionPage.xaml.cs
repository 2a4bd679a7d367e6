/*
 * Xamarin.Forms page whose layout is loaded from XAML at construction.
 */
using Xamarin.Forms.Xaml;

namespace BelriTro.Views {
    public partial class CreditCardSelectionPage : global::Xamarin.Forms.ContentPage {
        public CreditCardSelectionPage() {
            InitializeComponent();
        }
    }
}
