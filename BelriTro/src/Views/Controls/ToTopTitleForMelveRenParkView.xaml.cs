/*
 * Code-behind for a XAML content view that is compiled at build time.
 */
using BelriTro.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ToTopTitleForMelveRenParkView : ContentView
	{
		public ToTopTitleForMelveRenParkView()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent();
		}
	}
}
