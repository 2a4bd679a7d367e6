/*
 * Resource key names as constants. Each one equals its own identifier through nameof, so a rename
 * keeps the key and the name in step, and a misspelled key fails to compile instead of failing
 * lookup at run time.
 */
namespace BelriTro.Helpers
{
    /// <summary>
    /// リソースのキー名
    /// </summary>
    public static class KeyResx
    {
        /// <summary>
        /// Keys are listed in alphabetical order.
        /// </summary>
        public const string APP_ButtonToDisplayFee = nameof(APP_ButtonToDisplayFee);
        public const string APP_ErrorCamera = nameof(APP_ErrorCamera);
        public const string APP_ErrorTitle3 = nameof(APP_ErrorTitle3);
        public const string APP_ErrorTitle4 = nameof(APP_ErrorTitle4);
        public const string APP_ErrorTitle5 = nameof(APP_ErrorTitle5);
        public const string APP_ErrorTitle6 = nameof(APP_ErrorTitle6);
        public const string APP_MessageLoading1 = nameof(APP_MessageLoading1);
        public const string COMMON_ButtonClose = nameof(COMMON_ButtonClose);
        public const string COMMON_ButtonNo = nameof(COMMON_ButtonNo);
        public const string COMMON_ButtonYes = nameof(COMMON_ButtonYes);
        public const string COMMON_ConfirmationTitle1 = nameof(COMMON_ConfirmationTitle1);
        public const string CreditCardInformationInput_ConfirmationMessage1 = nameof(CreditCardInformationInput_ConfirmationMessage1);
        public const string CreditCardSelection_ConfirmationMessage1 = nameof(CreditCardSelection_ConfirmationMessage1);
        public const string CreditCardSelection_WarningMessage1 = nameof(CreditCardSelection_WarningMessage1);
        public const string SERVER_ErrorGmo = nameof(SERVER_ErrorGmo);
        /// <summary>
        /// The same string is the Name of MentenanceErrorType.AppServerError, so GetMessage and
        /// this key read the same resource.
        /// </summary>
        public const string SERVER_ErrorOther1 = nameof(SERVER_ErrorOther1);
        public const string SERVER_ErrorPayment1 = nameof(SERVER_ErrorPayment1);
        public const string SERVER_ErrorPayment2 = nameof(SERVER_ErrorPayment2);
    }
}
