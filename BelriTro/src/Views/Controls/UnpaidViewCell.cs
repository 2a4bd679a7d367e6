/*
 * Part of the unpaid charge cell: it declares agree and disagree check boxes and builds the cell
 * through InitializeComponent.
 */
using Xamarin.Forms;

namespace BelriTro.Views.Controls
{
    /// <summary>
    /// 未精算の明細セル（画面はUnpaidViewCell.xaml.csで組み立てます）
    /// </summary>
    public partial class UnpaidViewCell
    {
        private CheckBox agreeCheckBox;
        private CheckBox disagreeCheckBox;

        public UnpaidViewCell()
        {
            InitializeComponent();
        }
    }
}
