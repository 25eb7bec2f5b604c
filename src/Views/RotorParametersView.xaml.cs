/*
 * Code-behind limited to loading the XAML; there is no logic here.
 */
using System.Windows.Controls;

namespace ZalmeVia.Views
{
    public partial class RotorParametersView : UserControl
    {
        public RotorParametersView()
        {
            InitializeComponent();
        }
    }
}
