/*
 * Runs a contact or inquiry form page: the user enters text fields, dates, ticket photos and a
 * licence plate, and the page sends it all as one request. The text fields are checked by their
 * data annotations, and those results are combined with the licence plate state to enable or
 * disable sending. The ticket images and plate data come back from other pages through navigation
 * parameters, which OnNavigatedTo stores in private fields and preview properties. On send, the
 * stored data is turned into Base64 and JSON date strings. After the user confirms, the form is
 * posted through the help service and the navigation stack is reset to the menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Services;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;
using Xamarin.Forms;



namespace BelriTro.ViewModels
{
    public class ContactFormInputPageViewModel : ApiViewModelBase
    {
        /// <summary>
        /// True only while none of ParkingName, Message, Name and Email has a validation error;
        /// this is one of the two inputs that decide whether sending is allowed.
        /// </summary>
        public ReadOnlyReactivePropertySlim<bool> CommonRequired { get; }

        /// <summary>
        /// True when a plate photo is held or the plate model has a non-empty Number; OnNavigatedTo
        /// recomputes it.
        /// </summary>
        public ReactivePropertySlim<bool> SelectedLicensePlate { get; } = new ReactivePropertySlim<bool>(false);
        public ReactivePropertySlim<HelpMeContactItem> SelectedInquiryItem { get; } = new ReactivePropertySlim<HelpMeContactItem>(null);

        [Required]
        public ReactiveProperty<string> ParkingName { get; } = new ReactiveProperty<string>("");

        [Required]
        public ReactiveProperty<string> Message { get; } = new ReactiveProperty<string>("");

        [Required]
        public ReactiveProperty<string> Name { get; } = new ReactiveProperty<string>("");

        [Required, RegularExpression(@"^[a-zA-Z0-9\-._+]+@[a-zA-Z0-9\-._]+\.[A-Za-z]+$")]
        public ReactiveProperty<string> Email { get; } = new ReactiveProperty<string>("");

        public ReactivePropertySlim<DateTime> MaxDate { get; } = new ReactivePropertySlim<DateTime>(DateTime.Today);
        public ReactivePropertySlim<DateTime> SelectedStartData { get; } = new ReactivePropertySlim<DateTime>(DateTime.Now);
        public ReactivePropertySlim<DateTime> SelectedEndData { get; } = new ReactivePropertySlim<DateTime>(DateTime.Now);
        public ReactivePropertySlim<DateTime> SelectedEntrantData { get; } = new ReactivePropertySlim<DateTime>(DateTime.Now);
        public ReactivePropertySlim<TimeSpan> SelectedEntrantTime { get; } = new ReactivePropertySlim<TimeSpan>();

        /// <summary>
        /// Raw ticket photo bytes from the ticket selection page; entries may be null. The list
        /// goes back to that page unchanged so the previous choice can be edited.
        /// </summary>
        private List<byte[]> _ticketImageDataList;
        /// <summary>
        /// Raw plate photo bytes; null means no photo. It is sent Base64-encoded as NumberImage.
        /// </summary>
        private byte[] _licensePlateImageData;

        public ReactivePropertySlim<ImageSource> LicensePlateImage { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<LicensePlateReqestModel> LicensePlateModel { get; } = new ReactivePropertySlim<LicensePlateReqestModel>();
        public ReactivePropertySlim<ImageSource> TicketImage1 { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<ImageSource> TicketImage2 { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<ImageSource> TicketImage3 { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<ImageSource> TicketImage4 { get; } = new ReactivePropertySlim<ImageSource>();
        public ReactivePropertySlim<ImageSource> TicketImage5 { get; } = new ReactivePropertySlim<ImageSource>();

        public AsyncReactiveCommand TakeServiceTicketCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand LicensePlateInputCommand { get; } = new AsyncReactiveCommand();

        public AsyncReactiveCommand SendCommand { get; } = new AsyncReactiveCommand();

        public ContactFormInputPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IHelpMeService helpMeService) : base(navigationService, pageDialogService, apiService)
        {
            // When logged in, the first stored mail address and the first stored plate prefill the
            // form, and an empty string replaces a missing address so Email is never null.
            if (StatusService.AfterLogin.Value)
            {
                Email.Value = StatusService.LocalSetting.Value?.AccountInfo?.MailAddresses?.FirstOrDefault()?.MailAddress ?? "";
                LicensePlateModel.Value = StatusService.LocalSetting.Value?.AccountInfo?.LicensePlates?.Select(x => new LicensePlateReqestModel
                {
                    ClassNumber = x.ClassNumber,
                    Kana = x.Kana,
                    Number = x.Number,
                    Place = x.Place,
                }).FirstOrDefault();
            }

            // SetValidateAttribute links each property to its attributes above, so
            // ObserveHasErrors reports Required and pattern failures; at first every field is
            // empty and has errors.
            ParkingName.SetValidateAttribute(() => ParkingName);
            Message.SetValidateAttribute(() => Message);
            Name.SetValidateAttribute(() => Name);
            Email.SetValidateAttribute(() => Email);

            CommonRequired = new[]
            {
                ParkingName.ObserveHasErrors,
                Message.ObserveHasErrors,
                Name.ObserveHasErrors,
                Email.ObserveHasErrors,
            }.CombineLatestValuesAreAllFalse()
            .ToReadOnlyReactivePropertySlim();

            // Whether sending is allowed is recomputed only when CommonRequired or
            // SelectedLicensePlate emits. A plate is required only when the chosen inquiry item
            // sets CarNumberViewFlag; otherwise valid text fields are enough.
            SendCommand = Observable.CombineLatest(CommonRequired, SelectedLicensePlate, (commonRequired, selectedLicensePlate) =>
            {
                var result = false;

                if (commonRequired == true)
                {
                    if (SelectedInquiryItem.Value.CarNumberViewFlag == true)
                    {
                        result = selectedLicensePlate == true;
                    }
                    else
                    {
                        result = true;
                    }
                }

                return result;
            }).ToAsyncReactiveCommand();

            SendCommand.Subscribe(async () =>
            {
                // The entrant time is the picked day's midnight plus the picked TimeSpan: a day
                // with a time of 9:30 gives that day at 9:30, formatted with DATE_JSON_FORMAT. It
                // is null when the item does not show an entry time.
                var entrantDateTime = SelectedInquiryItem.Value.InTimeViewFlag == true
                    ? SelectedEntrantData.Value.Date.Add(SelectedEntrantTime.Value).ToString(Constants.DATE_JSON_FORMAT)
                    : null;

                // Null slots are dropped before encoding, so three photos in five slots give three
                // strings; when no list was ever received, an empty list is sent instead of null.
                var ticketImages = _ticketImageDataList?.Where(x => x != null)
                                                     .Select(x => System.Convert.ToBase64String(x))
                                                     .ToList()
                                                    ?? new List<string>();

                var request = new HelpMeRegistReqestModelV2
                {
                    CustomerName = Name.Value,
                    EndDateTime = SelectedInquiryItem.Value.LongTermUseViewFlag == true
                        ? SelectedEndData.Value.ToString(Constants.DATE_JSON_FORMAT)
                        : null,
                    EntrantDateTime = entrantDateTime,
                    Inquiry = Message.Value,
                    InquiryItem = SelectedInquiryItem.Value.Item,
                    LicensePlate = new LicensePlateNonVaridReqestModel
                    {
                        ClassNumber = LicensePlateModel.Value?.ClassNumber,
                        Kana = LicensePlateModel.Value?.Kana,
                        Number = LicensePlateModel.Value?.Number,
                        Place = LicensePlateModel.Value?.Place,
                    },
                    MailAddress = Email.Value,
                    NumberImage = _licensePlateImageData != null
                        ? System.Convert.ToBase64String(_licensePlateImageData)
                        : default,
                    ParkingName = ParkingName.Value,
                    ServiceTicketImages = ticketImages,
                    StartDateTime = SelectedInquiryItem.Value.LongTermUseViewFlag == true
                        ? SelectedStartData.Value.ToString(Constants.DATE_JSON_FORMAT)
                        : null,
                };

                if (await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("APP_ConfirmationMessageSend1"), ResourceUtils.GetResx("COMMON_ButtonYes"), ResourceUtils.GetResx("COMMON_ButtonNo")))
                {
                    // The service result is boxed, so only a real true counts as success; false,
                    // null or any other type leaves the user on the form with no message.
                    var receivedResult = await ExecuteLoadingAsync(async () => { return await helpMeService.RegistHelpMe(request); }, "");
                    if (receivedResult is bool && (bool)receivedResult)
                    {
                        await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("APP_MessageSend1"), ResourceUtils.GetResx("COMMON_ButtonClose"));

                        // The existing menu page is removed before a new one is opened, and the
                        // inquiry selection page and this page are removed after it. The user ends
                        // on a fresh menu and cannot go back to the sent form.
                        INavigationUtils.RemoveTargetViewModelPage<MenuPageViewModel>();

                        await NavigationService.NavigateAsync<MenuPageViewModel>();

                        INavigationUtils.RemoveTargetViewModelPage<SelectInquiryItemPageViewModel>();

                        INavigationUtils.RemoveTargetViewModelPage<ContactFormInputPageViewModel>();
                    }
                }
            });

            TakeServiceTicketCommand.Subscribe(async () =>
            {
                // The current list is passed as it is, possibly null, so the selection page can
                // show or change the earlier pick.
                var paremeters = new NavigationParameters
                {
                    { "imageList", _ticketImageDataList },
                };

                await NavigationService.NavigateAsync<ServiceTicketImageSelectionPageViewModel>(paremeters);
            });

            LicensePlateInputCommand.Subscribe(async () =>
            {
                var paremeters = new NavigationParameters
                {
                    { "licensePlateImage", _licensePlateImageData },
                    { "licensePlateModel", LicensePlateModel.Value },
                };

                await NavigationService.NavigateAsync<LicensePlateInputPageViewModel>(paremeters);
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The inquiry item is taken only from the first navigation that supplies it; returning
            // from the photo or plate pages does not replace it.
            SelectedInquiryItem.Value ??= parameters.GetValue<HelpMeContactItem>("contactItem");

            var ticketImageList = parameters.GetValue<List<byte[]>>("imageList");
            // A missing "imageList" leaves the earlier photos in place; only a returned list
            // replaces them.
            if (ticketImageList != null)
            {
                _ticketImageDataList = ticketImageList;
                UpdateAllImages();
            }

            var licensePlateImageBytes = parameters.GetValue<byte[]>("licensePlateImage");

            // An empty array means the plate photo was removed and clears both the bytes and the
            // preview, while a missing parameter keeps the current photo.
            if (licensePlateImageBytes != null && licensePlateImageBytes.Length == 0)
            {
                _licensePlateImageData = null;
                LicensePlateImage.Value = null;
            }
            else if (licensePlateImageBytes != null)
            {
                _licensePlateImageData = licensePlateImageBytes;
                // The stream factory makes a new MemoryStream each time the image loads, so the
                // preview can be read more than once.
                LicensePlateImage.Value = ImageSource.FromStream(() => new MemoryStream(_licensePlateImageData));
            }

            var licensePlateModel = parameters.GetValue<LicensePlateReqestModel>("licensePlateModel");
            if (licensePlateModel != null)
            {
                LicensePlateModel.Value = licensePlateModel;
            }

            // A plate with all four parts null or empty counts as no plate and is cleared. A plate
            // with only Place filled is kept, but it does not mark the plate as selected unless a
            // photo is also held.
            if (LicensePlateModel.Value != null)
            {
                var filledCount = new[]
                {
                    LicensePlateModel.Value?.Place,
                    LicensePlateModel.Value?.ClassNumber,
                    LicensePlateModel.Value?.Kana,
                    LicensePlateModel.Value?.Number
                }
                .Where(x => !string.IsNullOrEmpty(x))
                .ToList()
                .Count;

                if(filledCount <= 0)
                {
                    LicensePlateModel.Value = null;
                }
            }

            SelectedLicensePlate.Value = LicensePlateImage.Value != null || !string.IsNullOrEmpty(LicensePlateModel.Value?.Number);
        }

        private void UpdateAllImages()
        {
            // List positions 0 to 4 map to TicketImage1 to TicketImage5, and entries past the
            // fifth are ignored. Slots past the list's length keep whatever value they had before.
            for (int i = 0; i < _ticketImageDataList.Count; i++)
            {
                // data is declared inside the loop, so each stream factory captures its own array
                // and not the last one.
                byte[] data = _ticketImageDataList[i];
                ImageSource imageSource = data != null ? ImageSource.FromStream(() => new MemoryStream(data)) : null;

                switch (i)
                {
                    case 0:
                        TicketImage1.Value = imageSource;
                        break;
                    case 1:
                        TicketImage2.Value = imageSource;
                        break;
                    case 2:
                        TicketImage3.Value = imageSource;
                        break;
                    case 3:
                        TicketImage4.Value = imageSource;
                        break;
                    case 4:
                        TicketImage5.Value = imageSource;
                        break;
                }
            }
        }
    }
}
