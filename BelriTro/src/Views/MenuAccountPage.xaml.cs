/*
 * Xamarin.Forms page whose constructor only builds its XAML-declared layout through
 * InitializeComponent.
 */
using BelriTro.Converters;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelriTro.Views
{
	public partial class MenuAccountPage : ContentPage
	{
		public MenuAccountPage()
		{
			InitializeComponent();
		}
	}
}
