/*
 * Declares one call that sends card details to be tokenized and returns the result codes and the
 * tokens.
 */
using System.Threading.Tasks;
using BelriTro.Services.GMOPGLib.Inputs;
using BelriTro.Services.GMOPGLib.Outputs;

namespace BelriTro.Services.GMOPGLib
{
    /// <summary>
    /// カード情報のトークン化サービス
    /// </summary>
    public interface ITokenApiService
    {
        Task<TokenOutput> GetToken(CardInfo cardInfo);
    }
}
