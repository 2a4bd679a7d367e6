using System.Threading;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// J18-J26: paying the fee, the receipt and the member's card, through the text screen.
    /// </summary>
    public class PaymentJobTests
    {
        private const string Member = "taro@example.com";

        /// <summary>
        /// J18: a guest who pays by card gets the card form.
        /// </summary>
        [Fact]
        public void AGuestPayingByCardGetsTheCardForm()
        {
            using var phone = AtTheFee();

            phone.Tap("お支払いへ進む");
            phone.Tap("クレジットカード");

            Assert.StartsWith("== CreditCardInformationInputPage", phone.Page);
        }

        /// <summary>
        /// J19: the wallet's page opens in the browser; once it is loaded the status poll ends on PaymentCompletePage.
        /// </summary>
        [Fact]
        public void AWalletPaysOnItsPageAndTheAppEndsOnPaymentComplete()
        {
            using var phone = AtTheFee();

            phone.Tap("お支払いへ進む");
            phone.Tap("LINE Pay");
            phone.Do("answer はい");
            WaitFor(phone, "PaymentCompletePage");

            Assert.Contains("browser: http://127.0.0.1:5080/wallet/", phone.Output);
            Assert.StartsWith("== PaymentCompletePage", phone.Page);
        }

        /// <summary>
        /// J20: a member pays by the registered card after the confirmation that names its last digits.
        /// </summary>
        [Fact]
        public void AMemberPaysByTheRegisteredCard()
        {
            using var phone = LoggedIn();
            RegisterCard(phone, "4111111111111111");
            phone.Do("answer 閉じる");
            phone.Do("back");
            phone.Do("back");
            phone.ToTheFee();

            phone.Tap("お支払いへ進む");
            phone.Tap("クレジットカード");
            phone.Tap("登録済みのカードで支払う");
            Assert.Contains("末尾1111のクレジットカードで支払いますか？", phone.Page);
            phone.Do("answer はい");

            Assert.StartsWith("== PaymentCompletePage", phone.Page);
        }

        [Fact]
        public void AMemberWithNoCardGetsTheWarning()
        {
            using var phone = LoggedIn();
            phone.ToTheFee();

            phone.Tap("お支払いへ進む");
            phone.Tap("クレジットカード");
            phone.Tap("登録済みのカードで支払う");

            Assert.Contains("登録済みのクレジットカードがありません。", phone.Page);
        }

        /// <summary>
        /// J21: a good new card gets a token from the token service and the payment completes.
        /// </summary>
        [Fact]
        public void ANewCardPays()
        {
            using var phone = AtTheFee();

            PayByNewCard(phone, "4111111111111111");

            Assert.StartsWith("== PaymentCompletePage", phone.Page);
        }

        [Fact]
        public void ARefusedCardShowsThePaymentErrorAndGoesBackToTheFee()
        {
            using var phone = AtTheFee();

            PayByNewCard(phone, "4000000000000002");
            Assert.Contains("お支払いができませんでした。", phone.Page);
            phone.Do("answer 料金を確認し直す");

            Assert.StartsWith("== FeeDisplayPage", phone.Page);
            phone.Do("back");
            Assert.StartsWith("== VehicleConfirmationPage", phone.Page);
        }

        [Fact]
        public void TheCardFormRefusesIncompleteData()
        {
            using var phone = AtTheFee();
            phone.Tap("お支払いへ進む");
            phone.Tap("クレジットカード");

            FillCard(phone, "4111111111111111", "13/30");
            Assert.Contains("このカードで支払う [disabled]", phone.Page);
            phone.Type("13/30", "12/30");
            phone.Type("4111111111111111", "4111");
            Assert.Contains("このカードで支払う [disabled]", phone.Page);
            phone.Type("4111", "4111111111111111");

            Assert.DoesNotContain("[disabled]", phone.Page);
        }

        /// <summary>
        /// J22: the card reader's result fills the card form.
        /// </summary>
        [Fact]
        public void AScannedCardFillsTheCardForm()
        {
            using var phone = AtTheFee();
            phone.Tap("お支払いへ進む");
            phone.Tap("クレジットカード");

            phone.Tap("カードを読み取る");
            phone.Do("scan 4111111111111111 12/30 TARO SUZUKI");

            Assert.StartsWith("== CreditCardInformationInputPage", phone.Page);
            Assert.Contains("entry: 4111111111111111", phone.Page);
            Assert.Contains("entry: 12/30", phone.Page);
            Assert.Contains("entry: TARO SUZUKI", phone.Page);
        }

        /// <summary>
        /// J23: the paid parking, fee, unpaid fee, total and tax line, and the receipt button.
        /// </summary>
        [Fact]
        public void PaymentCompleteShowsWhatWasPaid()
        {
            using var phone = AtTheFee(2, "4649");
            phone.Tap("お支払いへ進む");

            PayByNewCard(phone, "4111111111111111");

            Assert.Contains("丸の内EZパーク", phone.Page);
            Assert.Contains("label: 1,400円", phone.Page);
            Assert.Contains("label: 2,400円", phone.Page);
            Assert.Contains("label: 3,800円", phone.Page);
            Assert.Contains("10%（税込）", phone.Page);
            Assert.Contains("button: 領収書を送る", phone.Page);
        }

        [Fact]
        public void AFreeExitHasNoReceiptButton()
        {
            using var phone = AtTheFee(2, "77");
            phone.Do("answer 閉じる");

            Assert.StartsWith("== PaymentCompletePage", phone.Page);
            Assert.DoesNotContain("領収書を送る", phone.Page);
        }

        /// <summary>
        /// J24: the receipt goes to a checked address, the stand-in mails it and the app goes back to the top.
        /// </summary>
        [Fact]
        public void TheReceiptIsMailed()
        {
            using var phone = AtTheFee();
            PayByNewCard(phone, "4111111111111111");

            phone.Tap("領収書を送る");
            phone.Type("entry", "hanako@");
            Assert.Contains("送信する [disabled]", phone.Page);
            phone.Type("hanako@", "hanako@example.com");
            phone.Tap("送信する");
            phone.Do("answer はい");
            phone.Do("answer 閉じる");

            Assert.Matches("mail to hanako@example.com: receipt 東京駅前パーキング order \\d+ car 12 .* amount 600円", phone.Output);
            Assert.StartsWith("== TopPage", phone.Page);
        }

        [Fact]
        public void AMembersReceiptAddressIsPrefilled()
        {
            using var phone = LoggedIn();
            phone.ToTheFee();
            phone.Tap("お支払いへ進む");
            phone.Tap("クレジットカード");
            phone.Tap("カード情報を入力して支払う");
            FillCard(phone, "4111111111111111");
            phone.Tap("このカードで支払う");
            phone.Do("answer はい");

            phone.Tap("領収書を送る");

            Assert.Contains("entry: " + Member, phone.Page);
        }

        /// <summary>
        /// J25: a card registered from the account menu shows, masked, on ManageCreditCardPage.
        /// </summary>
        [Fact]
        public void ACardRegisteredFromTheAccountMenuShowsOnManageCreditCard()
        {
            using var phone = LoggedIn();

            RegisterCard(phone, "4111111111111111");
            phone.Do("answer 閉じる");
            phone.Do("select 1 2");

            Assert.StartsWith("== ManageCreditCardPage", phone.Page);
            Assert.Contains("**** **** **** 1111", phone.Page);
            Assert.Contains("label: 12/30", phone.Page);
        }

        [Fact]
        public void ARefusedCardIsNotRegistered()
        {
            using var phone = LoggedIn();

            RegisterCard(phone, "4000000000000002");

            Assert.Contains("クレジットカードを登録できませんでした。", phone.Page);
        }

        /// <summary>
        /// J26: the registered card is deleted after the confirmation.
        /// </summary>
        [Fact]
        public void TheRegisteredCardIsDeleted()
        {
            using var phone = LoggedIn();
            RegisterCard(phone, "4111111111111111");
            phone.Do("answer 閉じる");
            phone.Do("select 1 2");

            phone.Tap("削除する");
            phone.Do("answer はい");
            phone.Do("answer 閉じる");

            Assert.Contains("登録されているクレジットカードはありません。", phone.Page);
            phone.Do("back");
            phone.Do("select 1 2");
            Assert.StartsWith("== RegisterCreditCardPage", phone.Page);
        }

        /// <summary>A guest on the fee page of the car with the number at the parking with the list index.</summary>
        private static Phone AtTheFee(int parking = 0, string number = "12")
        {
            var phone = new Phone();
            phone.Tap("ログインせずに利用する");
            phone.ToTheFee(parking, number);
            return phone;
        }

        private static Phone LoggedIn()
        {
            var phone = new Phone();
            phone.LogIn(Member);
            return phone;
        }

        private static void FillCard(Phone phone, string number, string expiry = "12/30")
        {
            phone.Type("(123456789012)", number);
            phone.Type("(MM/YY)", expiry);
            phone.Type("(TARO SUZUKI)", "TARO SUZUKI");
            phone.Type("(123)", "123");
        }

        private static void PayByNewCard(Phone phone, string number)
        {
            if (phone.Page.StartsWith("== FeeDisplayPage"))
            {
                phone.Tap("お支払いへ進む");
            }
            phone.Tap("クレジットカード");
            FillCard(phone, number);
            phone.Tap("このカードで支払う");
            phone.Do("answer はい");
        }

        /// <summary>Registers the card from the account menu, with no card yet.</summary>
        private static void RegisterCard(Phone phone, string number)
        {
            phone.Do("tap 1");
            phone.Do("select 1 5");
            phone.Do("select 1 2");
            FillCard(phone, number);
            phone.Tap("登録する");
        }

        /// <summary>The wallet's status is polled every 5 seconds: the person waits for the page.</summary>
        private static void WaitFor(Phone phone, string page)
        {
            for (var i = 0; i < 30 && !phone.Page.StartsWith("== " + page); i++)
            {
                Thread.Sleep(500);
                phone.Do("");
            }
        }
    }
}
