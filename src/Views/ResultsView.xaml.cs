/*
 * Only loads the XAML layout; the code-behind holds no logic.
 */
using System.Windows.Controls;

namespace ZalmeVia.Views
{
    public partial class ResultsView : UserControl
    {
        public ResultsView()
        {
            InitializeComponent();
        }
    }
}
