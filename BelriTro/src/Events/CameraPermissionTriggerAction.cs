using Xamarin.Forms;

namespace BelriTro.Events
{
    /// <summary>
    /// カメラパーミッションを初期化するビヘイビア
    /// </summary>
    public class CameraPermissionTriggerAction : TriggerAction<ContentPage>
    {
        /// <summary>
        /// アクション実行
        /// </summary>
        protected override void Invoke(ContentPage contentPage)
        {
            ((ICameraPermissionExecutor)contentPage).InitCamera();
        }
    }
}
