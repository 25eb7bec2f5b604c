/*
 * Code-behind that only loads this control's XAML, with no logic.
 */
using System.Windows.Controls;

namespace ZalmeVia.Views
{
    public partial class ProjectInfoView : UserControl
    {
        public ProjectInfoView()
        {
            InitializeComponent();
        }
    }
}
