using BelriTro.Converters;
using BelriTro.ViewModels.AccountSettings;
using BelriTroApiModels.Request;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelriTro.Views
{
	public partial class MenuAccountPage : ContentPage
	{
		public MenuAccountPage()
		{
			// Loads the XAML layout, which also triggers Prism's view model autowiring.
			InitializeComponent();
		}
	}
}
