// Stands in for Xamarin.Essentials' FileSystem and SecureStorage on the phone: the app's data
// folder (set by the phone), and the secure storage kept in a file of that folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// The phone's folder for this app; the phone sets it at start.
        /// </summary>
        public static string AppDataDirectory { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }

    public static class SecureStorage
    {
        private static readonly object _lock = new object();

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "SecureStorage.txt");

        public static Task<string> GetAsync(string key)
        {
            lock (_lock)
            {
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (_lock)
            {
                var entries = Read();
                entries[key] = value ?? throw new ArgumentNullException(nameof(value));
                Write(entries);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (_lock)
            {
                var entries = Read();
                var removed = entries.Remove(key);
                Write(entries);
                return removed;
            }
        }

        /// <summary>
        /// One entry a line: the key, a tab, and the value with its special characters escaped.
        /// </summary>
        private static Dictionary<string, string> Read()
            => !File.Exists(FilePath) ? new Dictionary<string, string>()
                : File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]));

        private static void Write(Dictionary<string, string> entries)
        {
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            File.WriteAllLines(FilePath, entries.Select(e => e.Key + "\t" + Uri.EscapeDataString(e.Value)));
        }
    }
}
