using Xamarin.Forms;

namespace BelriTro.DependencyServices
{
    /// <summary>
    /// 端末ごとの機能のサービス
    /// </summary>
    public interface IAssemblyService
    {
        /// <summary>端末ID</summary>
        string GetDeviceID();

        /// <summary>ステータスバーの色を変えます</summary>
        void SetStatusBarColor(Color color);

        /// <summary>ナビゲーションバーの高さ</summary>
        int GetNavigationBarHeight();

        /// <summary>切り欠き部分の高さ</summary>
        int GetCutoutBarHeight();
    }
}
