/*
 * Wraps an array of version-6 unpaid parking records as the response.
 */
namespace BelriTroApiModels.Models.ViewModels
{
    public class UnpaidDataResponseModelV6
    {
        public UnpaidDataViewModelV6[] Results { get; set; }
    }
}
