/*
 * Defines a popup page whose content and layout come entirely from its compiled XAML markup.
 */
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;



namespace BelriTro.Views

{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class BusyIndicatorPage : PopupPage

    {

        public BusyIndicatorPage()

        {

            // Builds the XAML-declared elements; they are not available before this call.
            InitializeComponent();

        }

    }

}
