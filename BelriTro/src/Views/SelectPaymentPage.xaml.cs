/*
 * Xamarin.Forms page whose only behavior is loading its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectPaymentPage : ContentPage
	{
		public SelectPaymentPage()
		{
			InitializeComponent();
		}
	}
}
