/*
 * Lets the user email a receipt for the current parking charge. The constructor prefills Email
 * from the logged-in account, validates it with the attributes on the Email property, and enables
 * SendCommand only while the address has no errors. Send asks for yes/no confirmation, then
 * requests a receipt for the parking fee plus unpaid fees. On success it shows a message and
 * returns to the top page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Services;
using BelriTro.Helpers;
using System.Runtime.CompilerServices;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Services;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.ViewModels
{
    public class SendReceiptPageViewModel : ApiViewModelBase
    {
        IPageDialogService _pageDialogService;
        IPaymentService _paymentService;


        public SendReceiptPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService, IPaymentService paymentService) : base(navigationService, pageDialogService, apiService)
        {
            Email = new ReactiveProperty<string>("");
            SendCommand = new AsyncReactiveCommand();

            _pageDialogService = pageDialogService;
            _paymentService = paymentService;

            if (StatusService.AfterLogin.Value)
            {
                // Takes the first registered address; if any link in the chain is missing, the
                // value is an empty string, which the Required rule rejects.
                Email.Value = StatusService.LocalSetting.Value?.AccountInfo?.MailAddresses?.FirstOrDefault()?.MailAddress ?? "";
            }

            Email.SetValidateAttribute(() => Email);

            // The command is rebuilt from the validation state, so an empty or malformed address
            // keeps it disabled.
            SendCommand = Email.ObserveHasErrors.Select(x => !x).ToAsyncReactiveCommand();
            SendCommand.Subscribe(Send);
        }

        [Required]
        [System.ComponentModel.DataAnnotations.RegularExpression("^[a-zA-Z0-9\\-._+]+@[a-zA-Z0-9\\-._]+\\.[A-Za-z]+$")]
        public ReactiveProperty<string> Email { get; }
        public AsyncReactiveCommand SendCommand { get; }

        async Task Send()
        {
            //yes・noダイアログ
            if (!await _pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("SendReceipt_Text4"), ResourceUtils.GetResx("COMMON_ButtonYes"), ResourceUtils.GetResx("COMMON_ButtonNo")))
            {
                return;
            }

            // 送信
            var feeModel = StatusService.LocalSetting.Value.ParkingFeeModel;
            var unpaidFee = StatusService.LocalSetting.Value.UnpaidInfo.GetUnpaidFee();
            // The receipt covers both amounts; for example, a parking fee of 500 and unpaid fees
            // of 300 give 800.
            Double totalFee = feeModel.ParkingFee + unpaidFee;
            // Only a bool result of true counts as sent; any other result leaves the user on this
            // page.
            if (await ExecuteLoadingAsync(async () => await _paymentService.IssueReceipt(totalFee, Email.Value), "") is bool isSent && isSent)
            {
                await _pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("SendReceipt_Text5"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                await GoBackTopWithNoStack();
            }

        }
    }
}
