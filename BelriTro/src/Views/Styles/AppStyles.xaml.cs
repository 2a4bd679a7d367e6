/*
 * Code-behind for a resource dictionary whose XAML markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppStyles : Xamarin.Forms.ResourceDictionary
    {
        public AppStyles()
        {
            // Fills the dictionary with the resources declared in the XAML.
            InitializeComponent();
        }
    }
}
