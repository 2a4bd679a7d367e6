// Stands in for Xam.Plugin.Media's CrossMedia on the phone: the camera and the gallery give the
// image file that the person names at the phone's screen (GivePhoto), copied into a folder of the
// plugin's own, as the real plugin does.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly object _lock = new object();
        private static TaskCompletionSource<string> _waiting;
        private static bool _given;
        private static string _givenPath;

        public static MediaImplementation Current { get; } = new MediaImplementation();

        /// <summary>
        /// True while the camera or the gallery is open and waits for the person's photo.
        /// </summary>
        public static bool IsWaiting
        {
            get
            {
                lock (_lock) return _waiting != null;
            }
        }

        /// <summary>
        /// The photo the camera or the gallery gives next; null: the person cancels.
        /// </summary>
        public static void GivePhoto(string path)
        {
            TaskCompletionSource<string> waiting;
            lock (_lock)
            {
                waiting = _waiting;
                _waiting = null;
                _given = waiting == null;
                _givenPath = path;
            }
            waiting?.SetResult(path);
        }

        internal static Task<string> NextPhotoAsync()
        {
            lock (_lock)
            {
                if (_given)
                {
                    _given = false;
                    return Task.FromResult(_givenPath);
                }
                _waiting = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                return _waiting.Task;
            }
        }
    }

    public class MediaImplementation
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            => GetPhotoAsync(options.Directory, options.Name);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            => GetPhotoAsync("Picked", null);

        private static async Task<MediaFile> GetPhotoAsync(string directory, string name)
        {
            var source = await CrossMedia.NextPhotoAsync();
            if (source == null)
            {
                return null;
            }
            var folder = Path.Combine(FileSystem.AppDataDirectory, "Pictures", directory ?? "");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name ?? Path.GetFileName(source));
            File.Copy(source, path, true);
            return new MediaFile(path);
        }
    }
}
