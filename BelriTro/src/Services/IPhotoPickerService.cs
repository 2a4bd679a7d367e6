/*
 * Declares taking a photo with the camera or picking one from the library, each returning a media
 * file.
 */
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace BelriTro.Services
{
    /// <summary>
    /// 写真の撮影・選択のサービス
    /// </summary>
    public interface IPhotoPickerService
    {
        Task<MediaFile> CapturePhotoAsync();
        Task<MediaFile> PickPhotoAsync();
    }
}
