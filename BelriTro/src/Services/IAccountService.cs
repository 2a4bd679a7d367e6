/*
 * Declares the account operations: registration, login through mailed confirmation codes, token
 * issue and refresh, vehicle registration and removal, mail address change, version check, account
 * removal and payment history. Most calls return a nullable bool. RefreshToken returns a plain
 * bool, SendLoginConfirmCode returns a nullable long, and GetPaymentHistories returns a view
 * model.
 */
using System.Threading.Tasks;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Services
{
    /// <summary>
    /// アカウントのサービス
    /// </summary>
    public interface IAccountService
    {
        Task<bool?> RegisterAccount(VerifyConfirmMailV3ReqestModel reqestModel);
        Task<bool?> ConfirmAuthorization();
        Task<bool?> RetrieveAccountInfo();
        Task<bool?> RemoveAccount();
        Task<bool?> RegisterVehicle(LicensePlateReqestModel reqestModel);
        Task<bool?> RemoveVehicle(long vehicleID);
        Task<bool?> IssueTemporaryToken();
        Task<bool> RefreshToken();
        Task<bool?> CheckLatestVersion();
        Task<bool?> SendConfirmCode(MailAddressReqestModel reqestModel);
        Task<long?> SendLoginConfirmCode(ConfirmCodeReqestModel reqestModel);
        Task<bool?> VerifyLogin(VerifyLoginConfirmCodeModel reqestModel);
        Task<bool?> ChangeMailAddress(ChangeEmailReqestModel reqestModel);
        Task<bool?> SendChangeMailConfirmCode(MailAddressReqestModel reqestModel);
        Task<GetPaymentHistoryViewModel> GetPaymentHistories();
    }
}
