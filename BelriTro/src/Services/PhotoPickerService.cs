/*
 * Gets a photo either from the camera or from the device gallery through the Media plugin and
 * returns the resulting MediaFile, or null. Both methods initialize the plugin before reading its
 * capability flags. They return null when the feature is unsupported or when the user's action
 * yields no file. Any exception is caught and logged under the Exception category, using only its
 * message.
 */
using System;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace BelriTro.Services
{
    public class PhotoPickerService : IPhotoPickerService
    {
        private readonly ILoggerService _loggerService;

        /// <summary>
        /// CapturePhotoAsync combines these three values into the name temp.jpg inside the Temp
        /// directory, so every capture asks for the same name.
        /// </summary>
        private readonly string _SHOOT_PHOTO_EXTENSION = ".jpg";    // 撮影した写真の拡張子
        private readonly string _FILE_TMP = "temp";                 // 一時ファイルのファイル名のプレフィクス
        private readonly string _DIR_TMP = "Temp";                  // 一時ファイルのディレクトリ名

        public PhotoPickerService(ILoggerService loggerService)
        {
            _loggerService = loggerService;
        }

        public async Task<MediaFile> CapturePhotoAsync()
        {
            MediaFile mediaFile = null;
            try
            {
                // Initialize is awaited first because the capability flags below are read from the
                // same plugin instance.
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    _loggerService.Log("No camera available.");
                    // mediaFile is still null here, so an unavailable camera produces a log entry
                    // and a null result.
                    return mediaFile;
                }

                var option = new StoreCameraMediaOptions
                {
                    Directory = _DIR_TMP,
                    Name = _FILE_TMP + _SHOOT_PHOTO_EXTENSION,
                };

                mediaFile = await CrossMedia.Current.TakePhotoAsync(option);
            }
            catch (Exception ex)
            {
                // Only the message is logged, so the stack trace is not kept.
                _loggerService.Log(ex.Message, Models.Category.Exception);
            }
            return mediaFile;
        }

        public async Task<MediaFile> PickPhotoAsync()
        {
            MediaFile mediaFile = null;
            try
            {
                await CrossMedia.Current.Initialize();

                // An unsupported gallery returns null without writing a log entry, unlike the
                // missing-camera case.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    //ギャラリーでの写真取得をサポートしていない
                    return mediaFile;
                }

                // Setting SaveMetaData to false asks the plugin not to keep the picked image's
                // metadata.
                var options = new PickMediaOptions
                {
                    // メタデータを保存しない
                    SaveMetaData = false
                };

                mediaFile = await CrossMedia.Current.PickPhotoAsync(options);
            }
            catch (Exception ex)
            {
                _loggerService.Log(ex.Message, Models.Category.Exception);
            }
            return mediaFile;
        }
    }
}
