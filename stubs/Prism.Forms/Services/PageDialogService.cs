// Stands in for Prism.Forms' IPageDialogService: alerts and action sheets shown through the
// current page's DisplayAlert and DisplayActionSheet.
using System.Threading.Tasks;
using Prism.Common;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    public class PageDialogService : IPageDialogService
    {
        private static Page CurrentPage => PageUtilities.GetCurrentPage(Application.Current.MainPage);

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => CurrentPage.DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => CurrentPage.DisplayAlert(title, message, acceptButton, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
            => CurrentPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
    }
}
