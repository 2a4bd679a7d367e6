/*
 * Code-behind for a Xamarin.Forms content page whose layout is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PushNotificationListPage : ContentPage
	{
		public PushNotificationListPage()
		{
			// Builds the page's controls from its compiled XAML markup.
			InitializeComponent();
		}
	}
}
