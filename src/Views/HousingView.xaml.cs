using System.Windows.Controls;
using ZalmeVia.ViewModels;

namespace ZalmeVia.Views
{
    public partial class HousingView : UserControl
    {
        public HousingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A new picture list clears the selection; that -1 is not handed on as a casing choice.
        /// </summary>
        private void SelectCasing(object sender, SelectionChangedEventArgs e)
        {
            if (((ListBox)sender).SelectedIndex >= 0)
                ((HousingViewModel)DataContext).SelectedCasingIndex = ((ListBox)sender).SelectedIndex;
        }
    }
}
