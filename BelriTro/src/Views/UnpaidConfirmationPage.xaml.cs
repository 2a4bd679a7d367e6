/*
 * Xamarin.Forms page whose layout comes from its XAML, compiled at build time; the code-behind
 * only builds the view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Views
{
    /// <summary>
    /// 未払い確認画面
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnpaidConfirmationPage : ContentPage
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnpaidConfirmationPage()
        {
            // Creates the controls declared in the paired XAML, so it must run before any code
            // touches them.
            InitializeComponent();
        }
    }
}
