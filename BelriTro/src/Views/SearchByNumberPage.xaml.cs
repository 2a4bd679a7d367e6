/*
 * Page whose constructor only loads the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
    public partial class SearchByNumberPage : ContentPage
    {
        public SearchByNumberPage()
        {
            InitializeComponent();
        }
    }
}
