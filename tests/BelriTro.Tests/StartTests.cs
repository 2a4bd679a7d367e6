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
    }
}
