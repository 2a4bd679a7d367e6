/*
 * Code-behind for a Xamarin.Forms page that adds no behaviour beyond its XAML layout.
 */
using BelriTro.Helpers;
using BelriTro.ViewModels;
using BelriTroApiModels;
using System.Reactive.Disposables;

namespace BelriTro.Views
{
    public partial class ParkingListWithChargesPage : Xamarin.Forms.ContentPage
    {
        public ParkingListWithChargesPage()
        {
            // Must run first in the constructor; named XAML elements stay null until it does.
            InitializeComponent();
        }
    }
}
