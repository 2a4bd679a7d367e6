using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuCollectionView : CollectionView
    {
        public MenuCollectionView()
        {
            // Builds the list from XAML; its bindings read the menu page's view model.
            InitializeComponent();
        }
    }
}
