/*
 * Declares the payment flow: the fee for an entry or exit key, the unpaid charges, payment through
 * a given URI with an optional token, and the payment status by order id within a timeout. It also
 * declares saving, searching, deleting and paying with registered cards, starting the payment
 * timer, and issuing an emailed receipt.
 */
using System.Threading.Tasks;
using BelriTro.Services.GMOPGLib.Outputs;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Services
{
    /// <summary>
    /// 精算のサービス
    /// </summary>
    public interface IPaymentService
    {
        Task<ParkingFeeViewModelV4> ParkingFee(string inoutKey);
        Task<UnpaidDataResponseModelV6> UnpaidData(InOutViewModel inOutView, ParkingFeeViewModelV4 parkingFee);
        Task<TResult> Payment<TResult>(string uri, string token = null) where TResult : class;
        Task<string> GetGmoStatus(long orderId, int timeoutMinute, int timeoutSecond = 0);
        Task<SaveCardOutput> SaveMemberCard(string token);
        Task<SearchCardViewModel> SearchCard();
        Task<bool?> DeleteCard(string cardSeq);
        Task<ExecTranOutput> MemberPayment(string cardSeq);
        void StartPaymentTimer();
        Task<bool> IssueReceipt(double totalFee, string email);
    }
}
