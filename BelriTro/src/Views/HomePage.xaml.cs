/*
 * Xamarin.Forms page that, each time it appears, resolves the event aggregator from the Prism
 * container and publishes OnAppearingEvent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism;
using Prism.Ioc;
using Prism.Events;
using BelriTro.Events;

namespace BelriTro.Views
{
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            var eventAggregator = PrismApplicationBase.Current.Container.Resolve<IEventAggregator>();

            // Subscribers run before base.OnAppearing, because the publish comes first.
            eventAggregator.GetEvent<OnAppearingEvent>().Publish();
            base.OnAppearing();
        }
    }
}
