/*
 * Xamarin.Forms page that only builds its XAML-defined content when constructed.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
	public partial class MenuPage : ContentPage
	{
		public MenuPage()
		{
			InitializeComponent();
		}
	}
}
