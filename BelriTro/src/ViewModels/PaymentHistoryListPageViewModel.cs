/*
 * Shows the payment history list passed in by the menu. OnNavigatedTo copies the records into a
 * bindable collection, sets the empty-list flag and fills the header description.
 */
using Reactive.Bindings;
using Prism.Navigation;
using System.Collections.ObjectModel;
using BelriTro.Services;
using Prism.Services;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.ViewModels
{
    public class PaymentHistoryListPageViewModel : ViewModelBase
    {
        private ObservableCollection<GetPaymentHistory> _paymentHistories;
        /// <summary>
        /// Starts true, so the list rather than the empty state is assumed until the data arrives.
        /// </summary>
        public ReactivePropertySlim<bool> HasPaymentHistories { get; } = new ReactivePropertySlim<bool>(true, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        public ReactivePropertySlim<string> Description { get; } = new ReactivePropertySlim<string>(string.Empty, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        public PaymentHistoryListPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService, IPushNotificationService pushNotificationService)
            : base(navigationService, pageDialogService)
        {
        }
        public ObservableCollection<GetPaymentHistory> PaymentHistories
        {
            get => _paymentHistories;
            set => SetProperty(ref _paymentHistories, value);
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Requires the "paymentHistories" parameter that MenuPageViewModel adds. The as-cast
            // gives null for a missing or differently typed value, and the lines below dereference
            // it.
            GetPaymentHistoryViewModel paymentHistories = parameters["paymentHistories"] as GetPaymentHistoryViewModel;

            PaymentHistories = new ObservableCollection<GetPaymentHistory>(paymentHistories.PaymentHistories);
            // A history with zero records switches the view to its empty state.
            HasPaymentHistories.Value = PaymentHistories.Count > 0;
            Description.Value = paymentHistories.HistoryStartDateMessage;
        }

    }
}
