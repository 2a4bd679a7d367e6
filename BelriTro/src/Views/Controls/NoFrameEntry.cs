using Xamarin.Forms;

namespace BelriTro.Views.Controls
{
    /// <summary>
    /// Adds nothing to Entry; its own type lets platform rendering drop the underline.
    /// </summary>
    public class NoFrameEntry : Entry
    {
        public NoFrameEntry()
        {
        }
    }
}
