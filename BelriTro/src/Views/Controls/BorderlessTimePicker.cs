/*
 * Subclasses the Xamarin.Forms TimePicker without adding behaviour, giving it a distinct type.
 */
using Xamarin.Forms;

namespace BelriTro.Views.Controls
{
    public class BorderlessTimePicker : TimePicker
    {
        public BorderlessTimePicker()
        {
        }
    }
}
