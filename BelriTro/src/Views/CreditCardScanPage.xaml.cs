/*
 * InitCamera builds the scan view at runtime: it takes the view model from BindingContext, creates
 * a full-size CreditCardScanner that sends results to ScannedCommand, and puts it in viewScanner
 * in place of any earlier children. On iOS a transparent cancel button is overlaid as well.
 */
using System;
using BelriTro.Events;
using BelriTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardScanPage : ContentPage
    , ICameraPermissionExecutor
    {
        public CreditCardScanPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// カメラ呼び出しコマンドをフレームにオーバーレイ呼び出しする
        /// </summary>
        public void InitCamera()
        {
            // The cast throws if BindingContext is not a CreditCardScanPageViewModel, so the
            // context must be set before this call.
            var viewModel = (CreditCardScanPageViewModel)this.BindingContext;

            var scanner = new CreditCardScanner()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ResultCommand = viewModel.ScannedCommand,
            };

            // Clearing first keeps repeated calls from stacking several scanners.
            this.viewScanner.Children.Clear();
            this.viewScanner.Children.Add(scanner);

            //キャンセル
            if (Device.RuntimePlatform.Equals(Device.iOS))
            {
                // The button invokes ScannedCommand too, with no CommandParameter set.
                var btn = new Button()
                {
                    Text = "キャンセル",
                    TextColor = Color.White,
                    FontSize = 17,
                    Margin = 10,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End,
                    Command = viewModel.ScannedCommand
                };
                this.viewScanner.Children.Add(btn);
            }
        }
    }
}
