/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
    public partial class SearchByTimePage : ContentPage
    {
        public SearchByTimePage()
        {
            // Loads the XAML-declared controls before any of them are used.
            InitializeComponent();
        }
    }
}
