/*
 * Xamarin.Forms page; its constructor just loads the layout declared in XAML.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
	public partial class MenuOtherPage : ContentPage
	{
		public MenuOtherPage()
		{
			InitializeComponent();
		}
	}
}
