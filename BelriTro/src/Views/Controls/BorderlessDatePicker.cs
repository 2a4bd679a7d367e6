/*
 * Subclasses the Xamarin.Forms DatePicker without adding behaviour, giving it a distinct type.
 */
using Xamarin.Forms;

namespace BelriTro.Views.Controls
{
    public class BorderlessDatePicker : DatePicker
    {
        public BorderlessDatePicker()
        {
        }
    }
}
