// Stands in for Xam.Plugin.Media's options and media file (Plugin.Media.Abstractions).
using System.IO;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full
    }

    public class StoreCameraMediaOptions
    {
        /// <summary>
        /// The folder, under the plugin's own, where the photo is kept.
        /// </summary>
        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }
}
