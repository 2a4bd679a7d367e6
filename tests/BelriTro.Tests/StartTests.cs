using Xunit;

namespace BelriTro.Tests
{
    public class StartTests
    {
        /// <summary>
        /// J00: the app checks its version against the API and shows TopPage ready to use.
        /// </summary>
        [Fact]
        public void TheAppStartsOnTopWithItsButtonsEnabled()
        {
            using var phone = new Phone();

            Assert.StartsWith("== TopPage", phone.Page);
            Assert.DoesNotContain("[disabled]", phone.Page);
        }

        /// <summary>
        /// J00 after J02: a member's saved login takes the next start straight to HomePage; after
        /// logging out (J29) the next start stays on TopPage.
        /// </summary>
        [Fact]
        public void AfterALoginTheNextStartGoesHomeAndAfterLoggingOutItDoesNot()
        {
            using var phone = new Phone();
            phone.LogIn();

            Assert.StartsWith("== HomePage", phone.Start());
            Assert.Contains("button: 登録車両の管理", phone.Page);

            AccountJobTests.Menu(phone, 6);
            phone.Do("answer はい");
            Assert.StartsWith("== TopPage", phone.Start());
        }
    }
}
