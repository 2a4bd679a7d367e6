/*
 * Sends inquiry ("HelpMe") requests through IApiService: one call fetches the contact categories
 * as a view model, and the other posts an inquiry and reduces the reply to a success flag.
 */
using BelriTro.Helpers;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;
using System.Threading.Tasks;

namespace BelriTro.Services
{
    public class HelpMeService : IHelpMeService
    {
        private readonly IApiService _apiService;

        public HelpMeService(IApiService apiService)
        {
            _apiService = apiService;
        }

        // HelpMe 問い合わせ区分取得
        public async Task<HelpMeContactItemViewModel> GetContactItems()
        {
            string path = UriHelper.GetUri(UriHelper.HELPME_GETCONTACTITEMS);
            return await _apiService.GetAsync<HelpMeContactItemViewModel>(path);
        }

        // HelpMe 問い合わせ内容登録
        public async Task<bool?> RegistHelpMe(HelpMeRegistReqestModelV2 requestModel)
        {
            string path = UriHelper.GetUri(UriHelper.HELPME_REGISTHELPME);
            // The HttpResponseMessage result carries only the status; a null reply counts as
            // failure, and error statuses throw inside ApiService.
            var result = await _apiService.PostAsync<HelpMeRegistReqestModelV2, System.Net.Http.HttpResponseMessage>(path, requestModel);

            if (result != null)
            {
                return result.IsSuccessStatusCode;
            }

            return false;
        }
    }
}
