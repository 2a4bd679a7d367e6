using System.Collections.Generic;

namespace BelriTro.DependencyServices
{
    /// <summary>
    /// 端末に置いたファイルのサービス
    /// </summary>
    public interface IStorageService
    {
        /// <summary>ライセンス一覧</summary>
        IList<LicenseModel> GetLicenseList();
    }
}
