/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManageCreditCardPage : ContentPage
	{
		public ManageCreditCardPage ()
		{
			// Builds the XAML-declared controls before any are used.
			InitializeComponent ();
		}
	}
}
