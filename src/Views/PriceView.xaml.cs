/*
 * Code-behind that only loads the control's XAML; it holds no logic.
 */
using System.Windows.Controls;

namespace ZalmeVia.Views
{
    public partial class PriceView : UserControl
    {
        public PriceView()
        {
            InitializeComponent();
        }
    }
}
