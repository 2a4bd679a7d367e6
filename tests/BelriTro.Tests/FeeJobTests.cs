using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using BelriTro.Events;
using Prism;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace BelriTro.Tests
{
    /// <summary>
    /// J07-J17: finding the parking and the car, its fee, service tickets and unpaid records,
    /// on the text screen against the API stand-in's seeded parkings and cars.
    /// </summary>
    public class FeeJobTests
    {
        /// <summary>A guest chooses the parking (list item) and is on the search type page.</summary>
        private static Phone AtParking(int item)
        {
            var phone = new Phone();
            phone.Tap("ログインせずに利用する");
            phone.ChooseParking(item);
            return phone;
        }

        /// <summary>The page shows the value on the line after the label.</summary>
        private static void Shows(string page, string label, string value)
            => Assert.Matches($@"label: {label}\n\d+ label: {value}\n", page);

        /// <summary>A guest at 東京駅前パーキング confirms car K102 (・・12, parked 40 minutes: 600円).</summary>
        private static Phone AtFee()
        {
            var phone = new Phone();
            phone.Tap("ログインせずに利用する");
            phone.ToTheFee();
            return phone;
        }

        /// <summary>J07: parkings near the phone come nearest first; choosing one asks, then opens the search types.</summary>
        [Fact]
        public void ParkingsNearThePhoneAreListedAndOneIsChosen()
        {
            using var phone = new Phone();
            phone.Tap("ログインせずに利用する");
            phone.Tap("駐車料金を精算する");

            Assert.Contains("item 0: 東京駅前パーキング\n  item 1: 八重洲パーキング\n  item 2: 丸の内EZパーク\n  item 3: 日本橋パーキング", phone.Page);
            Assert.Contains("日本橋パーキングはアプリでのお支払いに対応していません。", phone.Do("select 3 3"));
            phone.Do("answer 閉じる");
            Assert.Contains("メンテナンス中のため、そのままご出庫ください。", phone.Do("select 3 1"));
            phone.Do("answer 閉じる");
            Assert.Contains("東京駅前パーキングでよろしいですか？", phone.Do("select 3 0"));
            Assert.StartsWith("== SearchTypeSelectionPage", phone.Do("answer はい"));
        }

        /// <summary>J07: with no parking near the phone the list says so.</summary>
        [Fact]
        public void NoParkingNearThePhoneSaysSo()
        {
            using var phone = new Phone(43.06, 141.35);
            phone.Tap("ログインせずに利用する");

            Assert.Contains("近くに駐車場が見つかりませんでした。", phone.Tap("駐車料金を精算する"));
        }

        /// <summary>J08: the parking's fee table opens in the phone's browser.</summary>
        [Fact]
        public void TheFeeTableOpensInTheBrowser()
        {
            using var phone = new Phone();
            phone.Tap("ログインせずに利用する");
            phone.Tap("駐車場の料金を調べる");

            Assert.StartsWith("== HomePage", phone.Do("select 3 0"));
            Assert.Contains("browser: https://example.com/fees/1", phone.Output);
        }

        /// <summary>J09: no hit says so and counts the search; one hit opens the vehicle.</summary>
        [Fact]
        public void SearchByNumberFindsTheCar()
        {
            using var phone = AtParking(0);
            phone.Tap("ナンバーで検索");

            Assert.Contains("該当する車両が見つかりませんでした。ナンバーをご確認ください。", phone.SearchNumber("9"));
            Assert.Contains("本日はあと9回検索できます。", phone.Do("answer 閉じる"));
            phone.Tap("クリア");
            Assert.StartsWith("== VehicleConfirmationPage", phone.SearchNumber("12"));
            Assert.Contains("label: ・・12", phone.Page);
        }

        /// <summary>J09: the day's last search turns searching off, with its message.</summary>
        [Fact]
        public void TheDaysLastSearchTurnsSearchingOff()
        {
            using var phone = AtParking(0);
            phone.Tap("ナンバーで検索");
            phone.Tap("button: 9");
            for (var i = 0; i < 10; i++)
            {
                phone.Tap("検索する");
                phone.Do("answer 閉じる");
            }

            Assert.Contains("検索する [disabled]", phone.Page);
            Assert.Contains("本日の検索回数の上限に達しました。", phone.Page);
        }

        /// <summary>J10: the car that entered at the given date and time is found.</summary>
        [Fact]
        public void SearchByEntryTimeFindsTheCar()
        {
            using var phone = AtParking(0);
            phone.Tap("入庫日時で検索");
            var entered = DateTime.Now.AddMinutes(-200);
            phone.Do($"date {phone.Number("date:")} {entered:yyyy-MM-dd}");
            phone.Do($"time {phone.Number("time:")} {entered:HH:mm}");

            Assert.StartsWith("== VehicleConfirmationPage", phone.Tap("検索する"));
            Assert.Contains("label: 12-34", phone.Page);
        }

        private static void LogIn(Phone phone, string mail)
        {
            phone.LogIn(mail);
            phone.ChooseParking(0);
        }

        /// <summary>J11: a member finds the car by the registered plate.</summary>
        [Fact]
        public void SearchByTheRegisteredPlateFindsTheCar()
        {
            using var phone = new Phone();
            LogIn(phone, "taro@example.com");

            Assert.StartsWith("== VehicleConfirmationPage", phone.Tap("登録車両で検索"));
            Assert.Contains("label: 12-34", phone.Page);
        }

        /// <summary>J11: a member with no registered plate is told so.</summary>
        [Fact]
        public void SearchByTheRegisteredPlateWithoutOneSaysSo()
        {
            using var phone = new Phone();
            LogIn(phone, "hanako@example.com");

            Assert.Contains("車両が登録されていません。", phone.Tap("登録車両で検索"));
        }

        /// <summary>J12: the list holds the cars of both pages the stand-in reports (11 cars, 10 a page).</summary>
        [Fact]
        public void TheVehicleListLoadsEveryPage()
        {
            using var phone = AtParking(0);
            phone.Tap("ナンバーで検索");

            Assert.Contains("list: 11 items", phone.SearchNumber("8"));
        }

        /// <summary>J13: a service-ticket-only car is refused; the photo can be previewed; confirming loads the fee and opens the fee page.</summary>
        [Fact]
        public void ConfirmingTheVehicleOpensItsFee()
        {
            using var phone = AtParking(0);
            phone.Tap("ナンバーで検索");
            phone.SearchNumber("2468");
            Assert.Contains("月極契約・サービス券専用のお車はアプリでお支払いいただけません。", phone.Tap("はい"));
            phone.Do("answer 閉じる");
            phone.Do("back");
            phone.Tap("クリア");
            phone.SearchNumber("12");

            Assert.StartsWith("== ImagePreviewPage", phone.Tap("(image)"));
            Assert.StartsWith("== VehicleConfirmationPage", phone.Tap("icon_close.png"));
            Assert.StartsWith("== FeeDisplayPage", phone.Tap("はい"));
            Shows(phone.Page, "駐車料金", "600円");
        }

        /// <summary>J14: a stay within the free minutes shows its times and 0円, says so and ends on PaymentCompletePage.</summary>
        [Fact]
        public void AFeeOfNothingEndsThePayment()
        {
            using var phone = AtParking(2);
            phone.Tap("ナンバーで検索");
            phone.SearchNumber("77");

            var fee = phone.Tap("はい");
            Shows(fee, "利用時間", "0時間10分");
            Shows(fee, "合計金額", "0円");
            Assert.Contains("お支払いいただく料金はありません。", fee);
            Assert.StartsWith("== PaymentCompletePage", phone.Do("answer 閉じる"));
        }

        /// <summary>J15: an unknown code shows the stand-in's reason; a seeded ticket lowers the fee.</summary>
        [Fact]
        public void AScannedTicketLowersTheFee()
        {
            using var phone = AtFee();
            phone.Tap("サービス券を読み取る");
            phone.Do("answer カメラで読み取る");
            Assert.Contains("このサービス券はこの駐車場ではご利用いただけません。", phone.Do("scan NOPE"));
            phone.Do("answer 閉じる");

            phone.Tap("サービス券を読み取る");
            phone.Do("answer カメラで読み取る");
            Assert.Contains("サービス券を適用しました。", phone.Do("scan SVC30"));
            var fee = phone.Do("answer 閉じる");
            Shows(fee, "駐車料金", "300円");
            Shows(fee, "サービス時間", "30分");

            // The camera reads the next ticket in two frames, off the main thread, before the
            // screen takes either hit: the scan is handed on once.
            phone.Tap("サービス券を追加で読み取る");
            phone.Do("answer カメラで読み取る");
            var scans = 0;
            PrismApplicationBase.Current.Container.Resolve<IEventAggregator>().GetEvent<QRScanResultEvent>().Subscribe(_ => scans++);
            MainLoop.Invoke(() =>
            {
                var scanner = ((ContentPage)PageUtilities.GetCurrentPage(Application.Current.MainPage)).FindByName<Grid>("gridZXing").Children.OfType<ZXingScannerView>().Single();
                Task.Run(() => { scanner.Read("SVC60"); scanner.Read("SVC60"); }).Wait();
                return 0;
            });
            Assert.Contains("サービス券を適用しました。", phone.Do(""));
            Assert.Equal(1, scans);
        }

        /// <summary>A PNG photo of a CODE_128 barcode holding the text, or of no barcode for null.</summary>
        private static string BarcodePhoto(string text)
        {
            using var bitmap = new SKBitmap(new SKImageInfo(300, 100, SKColorType.Bgra8888));
            bitmap.Erase(SKColors.White);
            if (text != null)
            {
                var pixels = new BarcodeWriterPixelData { Format = BarcodeFormat.CODE_128, Options = { Width = 300, Height = 100, Margin = 10 } }.Write(text);
                Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
            }
            var path = Path.Combine(Directory.CreateTempSubdirectory("photo").FullName, "ticket.png");
            File.WriteAllBytes(path, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            return path;
        }

        /// <summary>J16: a photo without a barcode says so; a photo of a seeded ticket lowers the fee.</summary>
        [Fact]
        public void APhotographedTicketLowersTheFee()
        {
            using var phone = AtFee();
            phone.Tap("サービス券を読み取る");
            phone.Do("photo " + BarcodePhoto(null));
            Assert.Contains("写真からバーコードを読み取れませんでした。", phone.Do("answer 写真を選ぶ"));
            phone.Do("answer 閉じる");

            phone.Tap("サービス券を読み取る");
            phone.Do("photo " + BarcodePhoto("SVC30"));
            Assert.Contains("サービス券を適用しました。", phone.Do("answer 写真を選ぶ"));
            Shows(phone.Do("answer 閉じる"), "駐車料金", "300円");
        }

        /// <summary>J17: a car with an unpaid rental record opens the records; only the agreed one is added to the fee.</summary>
        [Fact]
        public void OnlyAgreedUnpaidRecordsAreCharged()
        {
            using var phone = AtParking(2);
            phone.Tap("ナンバーで検索");
            phone.SearchNumber("4649");

            var records = phone.Tap("はい");
            Assert.StartsWith("== UnpaidConfirmationPage", records);
            Assert.Contains("未払いの駐車料金が2件あります。", records);
            phone.Do("check " + phone.Number("checkbox: [ ]"));
            var fee = phone.Tap("お支払いへ進む");
            Shows(fee, "駐車料金", "1,400円");
            Shows(fee, "未払い料金", "1,600円");
            Shows(fee, "合計金額", "3,000円");
        }
    }
}
