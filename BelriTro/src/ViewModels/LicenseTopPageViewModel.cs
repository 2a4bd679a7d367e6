/*
 * Lists the licenses returned by the storage service and opens a detail page for the one selected.
 * The list is read once when the view model is built. The command passes the selected entry's name
 * and text on to the detail page.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.DependencyServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BelriTro.ViewModels
{
    public class LicenseTopPageViewModel : ViewModelBase
    {
        public ReactiveCommand<object> LicenseListCommand { get; } = new ReactiveCommand<object>();

        public LicenseTopPageViewModel(
            IStorageService storageService,
            INavigationService navigationService,
            IPageDialogService pageDialogService)
            : base(navigationService, pageDialogService)
        {
            // The storage result is copied into a list and then a collection, so later storage
            // changes are not reflected.
            var list = new List<LicenseModel>(storageService.GetLicenseList());
            LicenseList = new ObservableCollection<LicenseModel>(list);

            LicenseListCommand.Subscribe(async(item) => 
            {
                // The parameter arrives as object; null or any non-license item is ignored.
                if (item is LicenseModel license)
                {
                    // The keys "name" and "license" must match those LicenseViewPageViewModel
                    // reads.
                    var navParam = new NavigationParameters
                    {
                        { "name", license.Name },
                        { "license", license.LicenseText }
                    };
                    await navigationService.NavigateAsync<LicenseViewPageViewModel>(navParam);
                }
            });
        }

        public ObservableCollection<LicenseModel> LicenseList { get; set; }
    }
}
