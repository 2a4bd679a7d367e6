// Stands in for the phone itself: it gives the app its position, its folder and its package
// details, launches the head's launcher activity as Android would, and lets a person use the app
// through the text screen, one command a line on standard input.
// Usage: Phone LATITUDE LONGITUDE [APP-FOLDER]   or   Phone none [APP-FOLDER]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Xml.Linq;
using Android.App;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var noFix = args.Length > 0 && args[0] == "none";
            double latitude = 0, longitude = 0;
            if (!noFix && (args.Length < 2 || !double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude) || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude)))
            {
                Console.Error.WriteLine("usage: Phone LATITUDE LONGITUDE [APP-FOLDER] | Phone none [APP-FOLDER]");
                return 2;
            }
            var folderArgument = args.Skip(noFix ? 1 : 2).FirstOrDefault();

            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var packageName = (string)manifest.Attribute("package");
            var versionName = (string)manifest.Attribute(android + "versionName");
            var appFolder = Path.GetFullPath(folderArgument ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".phone", packageName));
            Directory.CreateDirectory(appFolder);
            FileSystem.AppDataDirectory = appFolder;
            AppInfo.PackageName = packageName;
            AppInfo.VersionString = versionName;
            Geolocation.Position = noFix ? null : new Location(latitude, longitude);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            var screen = TextScreen.Launch(FindLauncher());
            Console.Write(screen.Print());
            string line;
            while (!screen.IsClosed && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                Console.Write(screen.Execute(line));
            }
            if (!screen.IsClosed)
            {
                // The end of input is the person closing the app.
                screen.Execute("quit");
            }
            return 0;
        }

        /// <summary>
        /// The activity marked MainLauncher in the head assembly beside the phone.
        /// </summary>
        private static Type FindLauncher()
        {
            foreach (var path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
                }
                catch (Exception e) when (e is BadImageFormatException || e is FileLoadException)
                {
                    continue;
                }
                if (!assembly.GetReferencedAssemblies().Any(reference => reference.Name == typeof(Activity).Assembly.GetName().Name))
                {
                    continue;
                }
                var launcher = assembly.GetTypes().FirstOrDefault(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher != null)
                {
                    return launcher;
                }
            }
            throw new InvalidOperationException("No activity with MainLauncher = true beside the phone.");
        }
    }
}
