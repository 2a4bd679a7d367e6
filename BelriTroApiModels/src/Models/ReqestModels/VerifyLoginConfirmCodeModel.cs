/*
 * Account id paired with the confirmation code entered for login.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class VerifyLoginConfirmCodeModel
{
    public long AccountId { get; set; }
    public string ConfirmCode { get; set; } = default!;
}
