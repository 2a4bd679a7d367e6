/*
 * Subclasses the Xamarin.Forms Button without adding behaviour, giving it a distinct type.
 */
using Xamarin.Forms;

namespace BelriTro.Views.Controls
{
    public class CancelForcedUppercaseButton : Button
    {
        public CancelForcedUppercaseButton()
        {
        }
    }
}
