/*
 * Three entries are keyed by Id in an UnpaidFeeModel. GetUnpaidFee sums only consented entries,
 * GetUnpaidCount counts every entry, and GetUnpaidModels lists the consented ones.
 * ChangeStatusCommand flips an entry's consent.
 */
using System.Collections.Generic;
using System.Linq;
using BelriTro.Models;
using BelriTroApiModels.Models.ViewModels;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// The unpaid total that payment adds to the fee: only the entries the person consents to.
    /// </summary>
    public class UnpaidFeeTests
    {
        private static UnpaidDataViewModelV6 Unpaid(int id, float fee) => new UnpaidDataViewModelV6 { Id = id, ParkingId = 7, PayArrears = fee };

        [Fact]
        public void TotalAndPaymentModelsCountOnlyConsentedEntriesAndFollowTheToggle()
        {
            // Without the third argument the entry counts as consented: the total of 700 is 500 +
            // 200, which leaves out the refused 300.
            var agreed = new UnpaidDataModel(Unpaid(1, 500), "");
            var refused = new UnpaidDataModel(Unpaid(2, 300), "", false);
            var later = new UnpaidDataModel(Unpaid(3, 200), "", true);
            var fee = new UnpaidFeeModel { UnpaidDataList = new[] { agreed, refused, later }.ToDictionary(x => x.UnpaidData.Value.Id) };

            Assert.Equal(700, fee.GetUnpaidFee());
            Assert.Equal(3, fee.GetUnpaidCount());
            Assert.Equal(new[] { (1, 500.0), (3, 200.0) }, fee.GetUnpaidModels().Select(x => (x.UnpaidId, x.ParkingFee)));

            refused.ChangeStatusCommand.Execute();
            // After both flips, 2 and 3 are consented: 300 + 200 = 500.
            agreed.ChangeStatusCommand.Execute();
            Assert.Equal(500, fee.GetUnpaidFee());
            Assert.Equal(new[] { 2, 3 }, fee.GetUnpaidModels().Select(x => x.UnpaidId));

            // A model with no list set gives 0 rather than throwing.
            Assert.Equal(0, new UnpaidFeeModel().GetUnpaidFee());
            Assert.Equal(0, new UnpaidFeeModel().GetUnpaidCount());
        }
    }
}
