/*
 * Collects a license plate as four reactive fields and sends it to the account service for
 * registration. Each field is checked by its data annotations, and Kana and ClassNumber are also
 * checked together by a combined rule. Changes to Kana or ClassNumber rerun the combined check
 * only when both fields pass their own validation. The result goes into CombinedError, which joins
 * the four error streams in deciding whether the register command is enabled. After a successful
 * registration the page either goes back or resets to home, depending on whether navigation
 * arrived with "accountRegistered".
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApi.Annotations;
using BelriTroApiModels.Models.ReqestModels;
using System;
using System.ComponentModel.DataAnnotations;
using Xamarin.Essentials;

namespace BelriTro.ViewModels
{
    public class RegisterVehiclePageViewModel : ApiViewModelBase
    {
        [Required]
        [MaxLength(10)]
        public ReactiveProperty<string> Place { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// ClassNumber allows at most three uppercase ASCII letters or digits.
        /// </summary>
        [Required]
        [MaxLength(3)]
        [RegularExpression("^[A-Z0-9]+$", ErrorMessage = "使用できるのは半角英大文字と半角数字のみです")]
        public ReactiveProperty<string> ClassNumber { get; } = new ReactiveProperty<string>();
        [Required]
        [Kana]
        public ReactiveProperty<string> Kana { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// Number allows up to four digits; leading zeros are accepted here and stripped before
        /// sending.
        /// </summary>
        [Required]
        [MaxLength(4)]
        [RegularExpression("^[0-9]+$", ErrorMessage = "入力できるのは数字のみです。")]
        public ReactiveProperty<string> Number { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// True when the combined Kana/ClassNumber rule fails; keeps its last value while either
        /// field has its own error.
        /// </summary>
        public ReactiveProperty<bool> CombinedError { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// Starts true; OnNavigatedTo clears it when the page is reached with "accountRegistered",
        /// which changes where a successful registration leads.
        /// </summary>
        public ReactivePropertySlim<bool> CannotSkip { get; } = new ReactivePropertySlim<bool>(true);
        public AsyncReactiveCommand RegisterCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand SkipCommand { get; } = new AsyncReactiveCommand();
        
        public RegisterVehiclePageViewModel(INavigationService navigationService,
                                            IPageDialogService pageDialogService,
                                            IApiService apiService,
                                            IAccountService accountService)
                                         : base(navigationService,
                                                pageDialogService,
                                                apiService)
        {
            // Attaching the attribute validators makes HasErrors and ObserveHasErrors reflect the
            // annotations above; the subscriptions below read HasErrors, so this must run first.
            Place.SetValidateAttribute(() => Place);
            ClassNumber.SetValidateAttribute(() => ClassNumber);
            Kana.SetValidateAttribute(() => Kana);
            Number.SetValidateAttribute(() => Number);

            ClassNumber.Subscribe(x =>
            {
                // Skipping the combined check while a field is individually invalid avoids
                // validating malformed input; that field's own error already disables the command.
                if (!Kana.HasErrors && !ClassNumber.HasErrors)
                {
                    CombinedError.Value = HasCombinedError(Kana.Value, x);
                }
            });

            Kana.Subscribe(x =>
            {
                if (!Kana.HasErrors && !ClassNumber.HasErrors)
                {
                    CombinedError.Value = HasCombinedError(x, ClassNumber.Value);
                }
            });

            RegisterCommand = new[] { Place.ObserveHasErrors,
                                      ClassNumber.ObserveHasErrors,
                                      Kana.ObserveHasErrors,
                                      Number.ObserveHasErrors,
                                      CombinedError
            }.CombineLatestValuesAreAllFalse()
             .ToAsyncReactiveCommand();

            SkipCommand.Subscribe(async () => {
                await ToHomeWithNoStack();
            });

            RegisterCommand.Subscribe(async () =>
            {
                // Leading zeros are removed from Number and ClassNumber, and an all-zero value is
                // kept as "0": "0012" becomes "12", "000" becomes "0".
                var number = Number.Value.TrimStart('0');
                number = string.IsNullOrEmpty(number) ? "0" : number;
                var classNumber = ClassNumber.Value.TrimStart('0');
                classNumber = string.IsNullOrEmpty(classNumber) ? "0" : classNumber;
                var requestModel = new LicensePlateReqestModel()
                {
                    Place = Place.Value,
                    ClassNumber = classNumber,
                    Kana = Kana.Value,
                    Number = number,
                };
                // A null or false result falls through to the check below, which looks at the base
                // class's Exception value.
                var successed = (bool?) await RequestAsync(async () => await accountService.RegisterVehicle(requestModel));
                if (successed == true)
                {
                    await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx(@"RegisterVehicle_Message1"),
                        ResourceUtils.GetResx(@"COMMON_ButtonClose"));

                    // When reached without the accountRegistered parameter the page returns to its
                    // caller; when reached after account registration it resets to home instead.
                    if (CannotSkip.Value)
                    {
                        await NavigationService.GoBackAsync();
                    }
                    else
                    {
                        await ToHomeWithNoStack();
                    }
                }
                else if (Exception.Value is ServerShowErrorException)
                {
                    try
                    {
                        // The accept button is Close, so a false result means the contact button
                        // was chosen, and the configured contact URL opens in the external
                        // browser.
                        var closeSelected = await pageDialogService.DisplayAlertAsync(ResourceUtils.GetResx(@"RegisterVehicle_ErrorTitle1"),
                                                                                      ResourceUtils.GetResx(@"RegisterVehicle_ErrorMessage1"),
                                                                                      ResourceUtils.GetResx(@"COMMON_ButtonClose"),
                                                                                      ResourceUtils.GetResx(@"COMMON_ButtonContactUs1"));
                        if (!closeSelected)
                        {
                            await Browser.OpenAsync(new Uri(AppSettings.Instance.ContactUsUrl), BrowserLaunchMode.External);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures while showing the dialog or opening the browser are logged at
                        // debug level and not shown to the user.
                        Logger.Log(ex.ToString(), Category.Debug, Priority.None);
                    }
                }
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("accountRegistered"))
            {
                CannotSkip.Value = false;
            }
            base.OnNavigatedTo(parameters);
        }

        private bool HasCombinedError(string kana, string classNumber)
        {
            var hasError = false;
            try
            {
                // The attribute gets the Kana property name and a ValidationContext over a model
                // holding both values; any result other than Success counts as an error.
                var classNumberValidator = new ClassNumberAttribute(nameof(Kana));
                var requestModel = new LicensePlateReqestModel()
                {
                    Kana = kana,
                    ClassNumber = classNumber,
                };

                hasError = classNumberValidator.GetValidationResult(classNumber, new ValidationContext(requestModel)) != ValidationResult.Success;

            }
            catch (Exception ex)
            {
                // Any exception during validation is logged and treated as no combined error,
                // leaving the command to be decided by the other error streams.
                Logger.Log($"複合条件エラー: kana= {kana}, classNumber= {classNumber} \n{ex}", Category.Debug, Priority.None);
            }
            return hasError;
        }
    }
}
