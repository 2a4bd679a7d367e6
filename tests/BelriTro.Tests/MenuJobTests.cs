using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using SkiaSharp;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// The menu's jobs (J30-J35) as a person does them on the phone.
    /// </summary>
    public class MenuJobTests
    {
        /// <summary>The seeded member, logged in on Home.</summary>
        private static Phone Member()
        {
            var phone = new Phone();
            phone.LogIn();
            return phone;
        }

        /// <summary>Selects the list item that holds the text.</summary>
        private static string Select(Phone phone, string text)
        {
            var lines = phone.Page.Split('\n');
            var item = Array.FindIndex(lines, line => Regex.IsMatch(line, @"^\s*item \d+") && line.Contains(text));
            var list = Array.FindLastIndex(lines, item, line => line.Contains(" list: "));
            return phone.Do($"select {lines[list].Trim().Split(' ')[0]} {Regex.Match(lines[item], @"item (\d+)").Groups[1].Value}");
        }

        /// <summary>Types into the entry under the label.</summary>
        private static string Fill(Phone phone, string label, string value) => phone.Do($"type {phone.Number(label) + 1} {value}");

        /// <summary>A small photo file, made now.</summary>
        private static string Photo(int shade)
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory("photo").FullName, "photo.png");
            using var bitmap = new SKBitmap(64, 48);
            bitmap.Erase(new SKColor((byte)shade, 120, 200));
            File.WriteAllBytes(path, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            return path;
        }

        private static void AddPhoto(Phone phone, string button, int shade)
        {
            phone.Do("photo " + Photo(shade));
            phone.Tap(button);
            phone.Do("answer 写真を選ぶ");
        }

        /// <summary>
        /// J30: the menu icon marks unread notifications; the list shows each one, opens its
        /// address in the browser, and once read the mark is gone, also after a restart.
        /// </summary>
        [Fact]
        public void NotificationsAreListedAndTheMarkGoesOnceRead()
        {
            using var phone = Member();
            phone.Tap("icon_menu_with_badge.png");

            Select(phone, "通知一覧");
            Assert.Contains("年末年始の料金について / 2026/11/25 10:00 / 丸の内EZパーク / 年末年始は最大料金が変わります。", phone.Page);
            Select(phone, "年末年始の料金について");
            Assert.Contains("browser: https://example.com/news/2", phone.Output);

            phone.Do("back");
            Assert.Contains("icon_menu.png", phone.Do("back"));
            Assert.Contains("icon_menu.png", phone.Start());
            Assert.StartsWith("== HomePage", phone.Page);
        }

        /// <summary>
        /// J31: the history is empty until the member pays; then it shows that payment.
        /// </summary>
        [Fact]
        public void PaymentHistoryShowsTheMembersPayments()
        {
            using var phone = Member();
            phone.Tap("icon_menu");
            Assert.Contains("お支払い履歴はありません。", Select(phone, "お支払い履歴"));

            phone.Do("back");
            phone.Do("back");
            phone.Tap("駐車料金を精算する");
            Select(phone, "東京駅前パーキング");
            phone.Do("answer はい");
            phone.Tap("登録車両で検索");
            phone.Tap("はい");
            phone.Tap("お支払いへ進む");
            phone.Tap("LINE Pay");
            phone.Do("answer はい");
            for (var wait = 0; wait < 60 && !phone.Page.StartsWith("== PaymentCompletePage"); wait++)
            {
                Thread.Sleep(500);
                phone.Do("");
            }
            phone.Tap("button_top.png");
            phone.Tap("icon_menu");

            var page = Select(phone, "お支払い履歴");
            Assert.Contains("東京駅前パーキング\n", page);
            Assert.Contains("LINE Pay\n", page);
            Assert.DoesNotContain("お支払い履歴はありません。", page);
        }

        /// <summary>
        /// J32: the service-ticket inquiry needs both required check boxes, takes the entry time,
        /// a typed plate and up to five photos, refuses to send without a message, and is sent.
        /// </summary>
        [Fact]
        public void TheContactFormSendsTheInquiry()
        {
            using var phone = Member();
            phone.Tap("icon_menu");
            Select(phone, "お問い合わせ");
            phone.Do($"pick {phone.Number("picker")} 1");
            var boxes = phone.Page.Split('\n').Where(line => line.Contains(" checkbox: ")).Select(line => line.Trim().Split(' ')[0]).ToList();
            phone.Do($"check {boxes[1]}");
            Assert.Contains("次へ [disabled]", phone.Page);
            phone.Do($"check {boxes[2]}");
            phone.Tap("次へ");

            Fill(phone, "駐車場名", "東京駅前パーキング");
            phone.Do($"time {phone.Number("time:")} 09:30");
            phone.Tap("ナンバーを入力する");
            Fill(phone, "地域名", "足立");
            Fill(phone, "分類番号", "330");
            Fill(phone, "ひらがな", "か");
            Fill(phone, "一連番号", "5678");
            phone.Tap("登録する");
            phone.Tap("サービス券の写真を追加");
            for (var shade = 0; shade < 5; shade++)
            {
                AddPhoto(phone, "サービス券の写真を追加", shade * 40);
            }
            Assert.Contains("サービス券の写真を追加 [disabled]", phone.Page);
            phone.Tap("登録する");
            Fill(phone, "お名前", "山田太郎");
            Assert.Contains("送信する [disabled]", phone.Page);
            Fill(phone, "お問い合わせ内容", "サービス券が反映されません");
            phone.Tap("送信する");
            Assert.Contains("お問い合わせを送信しました。", phone.Do("answer はい"));

            Assert.Contains($"inquiry \"サービス券が反映されない\" from 山田太郎, parking 東京駅前パーキング, plate 足立 330 か 5678, entered {DateTime.Today:yyyyMMdd}093000", phone.Output);
            Assert.Contains("ticket photos 5: サービス券が反映されません", phone.Output);
            Assert.StartsWith("== MenuPage", phone.Do("answer 閉じる"));
        }

        /// <summary>
        /// J32: a photo of the plate stands for the plate number when no number is typed.
        /// </summary>
        [Fact]
        public void AContactFormTakesThePlateAsAPhoto()
        {
            using var phone = Member();
            phone.Tap("icon_menu");
            Select(phone, "お問い合わせ");
            phone.Do($"pick {phone.Number("picker")} 0");
            phone.Tap("次へ");
            phone.Tap("ナンバーを入力する");
            foreach (var label in new[] { "地域名", "分類番号", "ひらがな", "一連番号" })
            {
                phone.Do($"type {phone.Number(label) + 1}");
            }
            Assert.Contains("登録する [disabled]", phone.Page);
            AddPhoto(phone, "ナンバープレートの写真を添付", 0);
            phone.Tap("登録する");
            Fill(phone, "駐車場名", "東京駅前パーキング");
            Fill(phone, "お名前", "山田太郎");
            Fill(phone, "お問い合わせ内容", "料金を確認したい");
            phone.Tap("送信する");
            phone.Do("answer はい");

            Assert.Contains("plate photo 1, ticket photos 0: 料金を確認したい", phone.Output);
        }

        /// <summary>
        /// J33: the menu's updates, terms, parking agreement and privacy links open in the browser.
        /// </summary>
        [Fact]
        public void MenuLinksOpenInTheBrowser()
        {
            using var phone = new Phone();
            phone.Tap("icon_menu.png");
            Select(phone, "お知らせ");
            Select(phone, "利用規約・その他");
            Select(phone, "利用規約");
            Select(phone, "駐車場利用約款");
            Select(phone, "プライバシーポリシー");

            var settings = AppSettings.Instance;
            foreach (var url in new[] { settings.AboutUpdatesUrl, settings.TermOfServiceUrl, settings.ParkingAgreementUrl, settings.PrivacyPolicyUrl })
            {
                Assert.Contains("browser: " + url + Environment.NewLine, phone.Output);
            }
        }

        /// <summary>
        /// J34: the licences list the head's libraries; tapping one shows its text.
        /// </summary>
        [Fact]
        public void LicencesShowEachLibrarysText()
        {
            using var phone = new Phone();
            phone.Tap("icon_menu.png");
            Select(phone, "利用規約・その他");
            Select(phone, "ライセンス");
            Assert.Contains("label: ZXing.Net.Mobile", phone.Page);

            phone.Do($"tap {phone.Number("SkiaSharp") - 1}");
            Assert.StartsWith("== LicenseViewPage: SkiaSharp ==", phone.Page);
            Assert.Contains("MIT License", phone.Page);
        }

        /// <summary>
        /// J35: the title logo goes back to the top from inside a flow, and that flow is gone.
        /// </summary>
        [Fact]
        public void TheTitleLogoGoesBackToTheTop()
        {
            using var phone = new Phone();
            phone.Tap("ログインせずに利用する");
            phone.Tap("駐車料金を精算する");
            Select(phone, "東京駅前パーキング");
            phone.Do("answer はい");
            Assert.StartsWith("== SearchTypeSelectionPage", phone.Page);

            Assert.StartsWith("== TopPage", phone.Tap("button_top.png"));
            phone.Do("back");
            Assert.True(phone.Screen.IsClosed);
        }
    }
}
