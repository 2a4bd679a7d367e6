/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    public partial class SelectInquiryItemPage : ContentPage
    {
        public SelectInquiryItemPage()
        {
            // Builds the controls from the XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
