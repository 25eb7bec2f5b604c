using System.Windows.Controls;

namespace ZalmeVia.Views
{
    public partial class HousingView : UserControl
    {
        public HousingView()
        {
            InitializeComponent();
        }
    }
}
