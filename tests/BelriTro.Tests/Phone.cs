using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BelriTro.Droid;
using Microsoft.AspNetCore.Builder;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;

namespace BelriTro.Tests
{
    /// <summary>
    /// The phone as the tests use it: a fresh API stand-in on the settings' address, the app launched
    /// through BelriTro.Droid's MainActivity in an app folder of its own, and the text screen to act on it.
    /// What the stand-ins print (mails, the browser) is kept in Output.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private readonly WebApplication _api;
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _output = new StringWriter();

        public Phone(double latitude = 35.6812, double longitude = 139.7671)
        {
            Console.SetOut(TextWriter.Synchronized(_output));
            _api = ApiServer.Program.Start(new Uri(AppSettings.Instance.ApiUrlBase).GetLeftPart(UriPartial.Authority));
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            FileSystem.AppDataDirectory = Directory.CreateTempSubdirectory("phone").FullName;
            AppInfo.PackageName = "jp.belritro.app";
            AppInfo.VersionString = "1.0";
            Geolocation.Position = new Location(latitude, longitude);
            Start();
        }

        public TextScreen Screen { get; private set; }

        /// <summary>The page printed last.</summary>
        public string Page { get; private set; }

        public string Output => _output.ToString();

        /// <summary>Starts the app again, as the person does after closing it; the app folder stays.</summary>
        public string Start()
        {
            if (Screen?.IsClosed == false)
            {
                Screen.Execute("quit");
            }
            Screen = TextScreen.Launch(typeof(MainActivity));
            return Page = Screen.Print();
        }

        public string Do(string command) => Page = Screen.Execute(command);

        /// <summary>Taps the element that Number finds.</summary>
        public string Tap(string text) => Do("tap " + Number(text));

        public string Type(string text, string value) => Do($"type {Number(text)} {value}");

        /// <summary>The number of the element whose text is the text, else of the first whose line holds it.</summary>
        public int Number(string text)
        {
            var lines = Page.Split('\n').Where(l => Regex.IsMatch(l, @"^\s*\d+ ")).ToList();
            var line = lines.FirstOrDefault(l => Regex.IsMatch(l, $@": {Regex.Escape(text)}( \[|$)")) ?? lines.FirstOrDefault(l => l.Contains(text))
                ?? throw new InvalidOperationException($"no \"{text}\" on the page:\n{Page}");
            return int.Parse(line.Trim().Split(' ')[0]);
        }

        /// <summary>Logs in from TopPage with the code the stand-in mails.</summary>
        public string LogIn(string mail = "taro@example.com")
        {
            Tap("ログイン");
            Type("entry", mail);
            Tap("ログイン");
            Type("entry", Code(mail));
            return Tap("認証する");
        }

        /// <summary>From Home, chooses the parking (list item) and is on the search type page.</summary>
        public string ChooseParking(int item)
        {
            Tap("駐車料金を精算する");
            Do($"select {Number("list:")} {item}");
            return Do("answer はい");
        }

        /// <summary>Searches the number with the ten-key.</summary>
        public string SearchNumber(string digits)
        {
            foreach (var digit in digits)
            {
                Tap("button: " + digit);
            }
            return Tap("検索する");
        }

        /// <summary>From Home, finds the car with the number at the parking and confirms it: the fee page.</summary>
        public string ToTheFee(int parking = 0, string number = "12")
        {
            ChooseParking(parking);
            Tap("ナンバーで検索");
            SearchNumber(number);
            return Tap("はい");
        }

        /// <summary>The last code the API stand-in mailed to the address.</summary>
        public string Code(string address)
            => Regex.Matches(Output, $@"mail to {Regex.Escape(address)}: code (\d{{6}})").Last().Groups[1].Value;

        public void Dispose()
        {
            Console.SetOut(_console);
            _api.DisposeAsync().AsTask().Wait();
        }
    }
}
