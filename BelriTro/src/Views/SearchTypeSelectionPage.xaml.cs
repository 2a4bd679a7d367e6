/*
 * Backs a Xamarin.Forms page; its constructor only loads the page's XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchTypeSelectionPage : ContentPage
	{
		public SearchTypeSelectionPage()
		{
			InitializeComponent();
		}
	}
}
