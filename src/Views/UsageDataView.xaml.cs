/*
 * Only InitializeComponent runs here; all behaviour lies in XAML and bindings.
 */
using System.Windows.Controls;

namespace ZalmeVia.Views
{
    public partial class UsageDataView : UserControl
    {
        public UsageDataView()
        {
            InitializeComponent();
        }
    }
}
