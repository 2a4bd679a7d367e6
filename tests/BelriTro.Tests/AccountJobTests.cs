/*
 * Drives the app through a Phone, tapping buttons and typing into entries by what they show,
 * answering alerts and going back, and checks the page text after each step. That text starts with
 * "== Name" for the page, lists controls as "button:" and "label:" lines with "[disabled]" where
 * they are off, and shows an open alert as "-- alert: title --". Each test makes its own Phone in
 * a using statement, which disposes it at the end of the test. Register and Menu hold the steps
 * that several tests share.
 */
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// J01-J06, J27-J29: accounts and vehicles, through the text screen against the API stand-in.
    /// </summary>
    public class AccountJobTests
    {
        /// <summary>
        /// The address that phone.LogIn signs in with, as J27 shows right after LogIn; J02 and J28
        /// type it by hand to reach the code entry or the refusal.
        /// </summary>
        private const string Taro = "taro@example.com";

        /// <summary>Registers the address from TopPage, up to RegisterVehiclePage with its alert closed.</summary>
        private static void Register(Phone phone, string mail)
        {
            phone.Tap("新規会員登録");
            phone.Type("entry", mail);
            phone.Tap("認証コードを送信");
            phone.Type("entry", phone.Code(mail));
            phone.Tap("認証する");
            // Closes the registration alert that J01 checks for, so callers go on typing on
            // RegisterVehiclePage itself.
            phone.Do("answer 閉じる");
        }

        /// <summary>Opens the item of MenuPage, or of MenuAccountPage after "アカウント設定".</summary>
        internal static void Menu(Phone phone, params int[] items)
        {
            // Each number is one more selection, so Menu(phone, 5, 1) picks item 5 of MenuPage and
            // then item 1 of the page that opens; J27 later picks item 1 directly because it is
            // already on MenuAccountPage.
            phone.Tap("icon_menu");
            foreach (var item in items)
            {
                phone.Do("select 1 " + item);
            }
        }

        [Fact]
        public void J01_RegisteringAnAddressWithItsMailedCodeOpensVehicleRegistration()
        {
            using var phone = new Phone();
            phone.Tap("新規会員登録");
            phone.Type("entry", "jiro@");
            // An address with nothing after the @ keeps the send button off.
            Assert.Contains("認証コードを送信 [disabled]", phone.Page);
            phone.Type("entry", "jiro@example.com");
            phone.Tap("認証コードを送信");
            Assert.Contains("jiro@example.com に認証コードを送信しました。", phone.Page);

            // A code of all zeros is refused, and the test closes that alert before typing the
            // mailed code.
            phone.Type("entry", "000000");
            phone.Tap("認証する");
            Assert.Contains("認証コードが正しくないか、有効期限が切れています。", phone.Page);
            phone.Do("answer 閉じる");
            phone.Type("entry", phone.Code("jiro@example.com"));
            phone.Tap("認証する");

            // The right code moves on to RegisterVehiclePage, with the completion alert still open
            // over it in the same page text.
            Assert.StartsWith("== RegisterVehiclePage", phone.Page);
            Assert.Contains("button: あとで登録する", phone.Page);
            Assert.Contains("-- alert: 登録完了 --", phone.Page);

            phone.Do("answer 閉じる");
            // Going back leads to the code page again, and verifying there once more is refused,
            // so a code that has verified once does not verify a second time.
            Assert.Contains("jiro@example.com に認証コードを送信しました。", phone.Do("back"));
            Assert.Contains("認証コードが正しくないか、有効期限が切れています。", phone.Tap("認証する"));
        }

        [Fact]
        public void J02_LoggingInWithTheMailedCodeOpensHomeAsAMember()
        {
            using var phone = new Phone();
            phone.LogIn();

            Assert.StartsWith("== HomePage", phone.Page);
            Assert.Contains("button: 登録車両の管理", phone.Page);
        }

        [Fact]
        public void J02_WrongCodesCountDownTheTriesOfTheDayAndAtNoneBothPagesRefuseAlsoAfterARestart()
        {
            using var phone = new Phone();
            phone.Tap("ログイン");
            phone.Type("entry", Taro);
            phone.Tap("ログイン");
            phone.Type("entry", "000000");
            // Five wrong codes in a row: the limit message is absent before each of them and shows
            // after the fifth, with the verify button off.
            for (var i = 0; i < 5; i++)
            {
                Assert.DoesNotContain("本日のログイン回数の上限に達しました。", phone.Page);
                phone.Tap("認証する");
                Assert.Contains("認証コードが正しくないか、有効期限が切れています。", phone.Page);
                phone.Do("answer 閉じる");
            }

            Assert.Contains("本日のログイン回数の上限に達しました。", phone.Page);
            Assert.Contains("認証する [disabled]", phone.Page);
            // The login page behind it refuses too, with its button off and the same message.
            phone.Do("back");
            Assert.Contains("ログイン [disabled]", phone.Page);
            Assert.Contains("本日のログイン回数の上限に達しました。", phone.Page);

            // The limit of the day holds after the app is closed and started again.
            phone.Start();
            // Tap returns the page text after the tap, so this reads the page reached from ログイン,
            // as in J28.
            Assert.Contains("本日のログイン回数の上限に達しました。", phone.Tap("ログイン"));
        }

        [Fact]
        public void J03_UsingTheAppWithoutLoggingInOpensHomeAsAGuest()
        {
            using var phone = new Phone();
            // Guests get the payment button but not vehicle management, which J02 finds for
            // members.
            phone.Tap("ログインせずに利用する");

            Assert.StartsWith("== HomePage", phone.Page);
            Assert.Contains("駐車料金を精算する", phone.Page);
            Assert.DoesNotContain("登録車両の管理", phone.Page);
        }

        [Fact]
        public void J04_HowToUseOpensTheSettingsAddressInTheBrowser()
        {
            using var phone = new Phone();
            phone.Tap("アプリの使い方を見る");

            Assert.Contains("browser: " + AppSettings.Instance.HowToUseAppUrl, phone.Output);
            Assert.StartsWith("== TopPage", phone.Page);
        }

        [Fact]
        public void J05_AGoodPlateIsSavedAndShownOnVehicleManagement()
        {
            using var phone = new Phone();
            Register(phone, "jiro@example.com");
            phone.Type("(品川)", "練馬");
            phone.Type("(300)", "500");
            phone.Type("(あ)", "か");
            phone.Type("(125)", "0077");
            phone.Tap("登録する");
            Assert.Contains("車両を登録しました。", phone.Page);
            phone.Do("answer 閉じる");
            phone.Tap("登録車両の管理");

            Assert.StartsWith("== ManageVehiclePage", phone.Page);
            Assert.Contains("label: 練馬", phone.Page);
            Assert.Contains("label: 500", phone.Page);
            Assert.Contains("label: か", phone.Page);
            // The serial typed as 0077 is shown without its leading zeros.
            Assert.Contains("label: 77", phone.Page);
        }

        [Fact]
        public void J05_RegisterStaysOffWhileAFieldOrTheKanaWithTheClassNumberIsRefused()
        {
            using var phone = new Phone();
            Register(phone, "saburo@example.com");
            // Type names an entry by what it shows, its placeholder in parentheses while empty and
            // its text once filled, so "わ" and "480" below name the kana and class number entries.
            phone.Type("(品川)", "練馬");
            phone.Type("(300)", "480");
            phone.Type("(125)", "77");
            // With the kana still empty, register stays off.
            Assert.Contains("登録する [disabled]", phone.Page);
            // わ with class 480 is refused, then れ with 480 is refused too, and only changing 480
            // to 470 turns the button on.
            phone.Type("(あ)", "わ");
            Assert.Contains("登録する [disabled]", phone.Page);
            phone.Type("わ", "れ");
            Assert.Contains("登録する [disabled]", phone.Page);
            phone.Type("480", "470");

            Assert.DoesNotContain("登録する [disabled]", phone.Page);
        }

        [Fact]
        public void J06_TheRegisteredVehicleIsShownAndDeletedAfterTheConfirmation()
        {
            using var phone = new Phone();
            phone.LogIn();
            phone.Tap("登録車両の管理");
            // The account that LogIn uses already has a vehicle whose number shows as 1234.
            Assert.Contains("label: 1234", phone.Page);
            phone.Tap("削除する");
            Assert.Contains("登録車両を削除しますか？", phone.Page);
            phone.Do("answer はい");
            Assert.Contains("登録車両を削除しました。", phone.Page);
            phone.Do("answer 閉じる");
            // The list is checked after leaving and reopening the page, not only on the page that
            // deleted the vehicle.
            phone.Do("back");
            phone.Tap("登録車両の管理");

            Assert.Contains("登録されている車両はありません。", phone.Page);
            Assert.DoesNotContain("label: 1234", phone.Page);
        }

        [Fact]
        public void J27_ChangingTheAddressWithItsMailedCodeShowsTheNewAddress()
        {
            using var phone = new Phone();
            phone.LogIn();
            // Item 5 and then item 1 open the address change page, which shows the current
            // address.
            Menu(phone, 5, 1);
            Assert.Contains("現在のメールアドレス：taro@example.com", phone.Page);
            phone.Type("entry", "taro2@example.com");
            phone.Tap("次へ");
            // The code goes to the new address, so it is read for taro2 and not for Taro.
            phone.Type("entry", phone.Code("taro2@example.com"));
            phone.Tap("認証する");
            Assert.Contains("メールアドレスを変更しました。", phone.Page);
            phone.Do("answer 閉じる");
            Assert.StartsWith("== MenuAccountPage", phone.Page);
            phone.Do("select 1 1");

            Assert.Contains("現在のメールアドレス：taro2@example.com", phone.Page);
        }

        [Fact]
        public void J28_ADeletedAccountReturnsToTopAndItsAddressNoLongerLogsIn()
        {
            using var phone = new Phone();
            phone.LogIn();
            // Item 3 of the account menu asks for confirmation; answering はい deletes the account
            // and returns to TopPage with a message alert.
            Menu(phone, 5, 3);
            phone.Do("answer はい");
            Assert.StartsWith("== TopPage", phone.Page);
            Assert.Contains("アカウントを削除しました。", phone.Page);
            phone.Do("answer 閉じる");
            phone.Tap("ログイン");
            phone.Type("entry", Taro);
            phone.Tap("ログイン");

            // The login page stays open with a refusal instead of moving on to the code entry as
            // in J02.
            Assert.StartsWith("== LoginPage", phone.Page);
            Assert.Contains("このメールアドレスではログインできません。", phone.Page);
        }

        [Fact]
        public void J29_LoggingOutReturnsToTopWithItsMessage()
        {
            using var phone = new Phone();
            phone.LogIn();
            // Item 6 of MenuPage asks whether to log out.
            Menu(phone, 6);
            Assert.Contains("ログアウトしますか？", phone.Page);
            phone.Do("answer はい");

            Assert.StartsWith("== TopPage", phone.Page);
            Assert.Contains("ログアウトしました。", phone.Page);
        }
    }
}
