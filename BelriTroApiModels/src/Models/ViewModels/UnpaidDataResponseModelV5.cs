/*
 * Wraps an array of version-5 unpaid parking records as the response.
 */
namespace BelriTroApiModels.Models.ViewModels
{
    public class UnpaidDataResponseModelV5
    {
        public UnpaidDataViewModelV5[] Results { get; set; }
    }
}
