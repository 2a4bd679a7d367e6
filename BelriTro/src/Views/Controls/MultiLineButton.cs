using Xamarin.Forms;

namespace BelriTro.Views.Controls
{
    /// <summary>
    /// Adds nothing to Button; its own type lets platform rendering wrap the text over lines.
    /// </summary>
    public class MultiLineButton : Button
    {
        public MultiLineButton()
        {
        }
    }
}
