/*
 * Keeps unpaid parking-fee entries in a bindable dictionary keyed by int, and derives a total, a
 * count, a page count and API request items from it. The total and the request items use only
 * entries whose ConsentStatus.Value is true, while the count uses every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;
using BelriTroApiModels.Models.ReqestModels;

namespace BelriTro.Models
{
    /// <summary>
    /// 駐車料金明細モデル
    /// </summary>
    public class UnpaidFeeModel : BindableBase
    {
        /// <summary>
        /// 未精算の駐車料金明細リスト
        /// </summary>
        private Dictionary<int, UnpaidDataModel> _unpaidDataList;
        public Dictionary<int, UnpaidDataModel> UnpaidDataList
        {
            get => _unpaidDataList;
            // SetProperty notifies only when a different dictionary is assigned. Adding or
            // removing entries in the current dictionary raises no change.
            set => SetProperty(ref _unpaidDataList, value);
        }

        /// <summary>
        /// 未精算の駐車料金明細の合算結果を返します
        /// </summary>
        /// <returns></returns>
        public double GetUnpaidFee()
        {
            var unpaidFee = 0.0;

            if (UnpaidDataList != null)
            {
                // For example, entries with PayArrears 500, 300 and 200, where only the second is
                // not consented, sum to 700.
                unpaidFee = UnpaidDataList
                    .Where(x => x.Value.ConsentStatus.Value)
                    .Sum(x => x.Value.UnpaidData.Value.PayArrears);
            }

            return unpaidFee;
        }

        /// <summary>
        /// 未精算の駐車料金明細の件数を返します
        /// </summary>
        /// <returns></returns>
        public int GetUnpaidCount()
        {
            if (UnpaidDataList == null)
            {
                return 0;
            }
            // Counts all entries, consented or not, so it can differ from the set of entries
            // GetUnpaidFee adds up.
            return UnpaidDataList.Count;
        }

        /// <summary>
        /// 合計件数から想定される最大ページ数を返します
        /// </summary>
        /// <returns></returns>
        public int GetMaxPageNumber()
        {
            var count = 0;
            // VehicleListUpdateCount is the page size and must be positive, since zero throws
            // DivideByZeroException.
            if (_unpaidDataList != null)
            {
                // A part-filled last page counts as a page. For example, 20 items at 10 per page
                // gives 2, 21 gives 3, and 0 items gives 0.
                count = (_unpaidDataList.Count() + AppSettings.Instance.VehicleListUpdateCount - 1) / AppSettings.Instance.VehicleListUpdateCount;
            }

            return count;
        }

        /// <summary>
        /// API通信用のObjectを返します
        /// </summary>
        /// <returns></returns>
        public UnpaidModelV6[] GetUnpaidModels()
        {
            // This expects UnpaidDataList to be set. Each consented entry gives one item with
            // ParkingFee taken from PayArrears, so the fees of the items add up to GetUnpaidFee.
            var unpaidModels = UnpaidDataList
                .Where(x => x.Value.ConsentStatus.Value)
                .Select(x => new UnpaidModelV6
                {
                    UnpaidId = x.Value.UnpaidData.Value.Id,
                    ParkingId = x.Value.UnpaidData.Value.ParkingId,
                    OccurredStoreId = x.Value.UnpaidData.Value.OccurredStoreId,
                    ParkingFee = x.Value.UnpaidData.Value.PayArrears,
                    OccurredManageParkingId = x.Value.UnpaidData.Value.OccurredManageParkingId
                })
                .ToArray();

            return unpaidModels;
        }
    }
}
