using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Styles
{
    public partial class AppStyles : ResourceDictionary
    {
        public AppStyles()
        {
            // Loads the styles declared in XAML; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
