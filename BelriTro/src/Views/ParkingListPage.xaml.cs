/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML.
 */
namespace BelriTro.Views {
	public partial class ParkingListPage : global::Xamarin.Forms.ContentPage {
		public ParkingListPage () {
			// Builds the XAML layout; named elements are unset before this.
			InitializeComponent ();
		}
	}
}
