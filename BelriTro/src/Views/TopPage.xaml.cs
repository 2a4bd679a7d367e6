/*
 * A Xamarin.Forms page that builds its XAML layout when constructed and, each time it appears,
 * publishes InitializeAsyncEvent through Prism's event aggregator so that subscribers can refresh
 * data.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism;
using Prism.Ioc;
using Prism.Events;
using BelriTro.Events;

namespace BelriTro.Views
{
    //=================================================================================================
    /// <summary>
    /// トップ画面
    /// </summary>
    //=================================================================================================

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopPage : ContentPage
    {
        //=================================================================================================
        /// <summary>
        /// オーバーライド：クラス初期化
        /// </summary>
        //=================================================================================================
        public TopPage()
        {
            //----- リソース初期化 -----
            InitializeComponent();
        }
        
        //=================================================================================================
        /// <summary>
        /// データ更新
        /// </summary>
        //=================================================================================================
        protected override void OnAppearing()
        {
            // The aggregator is resolved from the current Prism application's container on every
            // appearance rather than stored in a field. The event carries no payload, so
            // subscribers receive only the signal.
            PrismApplicationBase.Current.Container.Resolve<IEventAggregator>().GetEvent<InitializeAsyncEvent>().Publish();
            // The base handler runs only after the event has been published.
            base.OnAppearing();
        }
    }
}
