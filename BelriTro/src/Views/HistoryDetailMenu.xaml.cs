/*
 * Code-behind for a content view whose layout comes entirely from its paired XAML markup.
 */
using Xamarin.Forms;

namespace BelriTro.Views
{
    public partial class HistoryDetailMenu : ContentView
    {
        public HistoryDetailMenu()
        {
            InitializeComponent();
        }
    }
}
