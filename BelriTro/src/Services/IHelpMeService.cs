/*
 * Declares the inquiry operations: fetching the contact form's items, and registering an inquiry,
 * which returns a nullable bool.
 */
using System.Threading.Tasks;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Services
{
    /// <summary>
    /// お問い合わせのサービス
    /// </summary>
    public interface IHelpMeService
    {
        Task<HelpMeContactItemViewModel> GetContactItems();
        Task<bool?> RegistHelpMe(HelpMeRegistReqestModelV2 requestModel);
    }
}
