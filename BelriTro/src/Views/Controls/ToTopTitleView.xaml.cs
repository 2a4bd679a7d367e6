/*
 * Code-behind for a XAML content view that is compiled at build time.
 */
using BelriTro.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ToTopTitleView : ContentView
	{
		public ToTopTitleView()
		{
			// Constructs the controls declared in the XAML.
			InitializeComponent();
		}
	}
}
