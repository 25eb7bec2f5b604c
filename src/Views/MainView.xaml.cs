using System.ComponentModel;
using MahApps.Metro.Controls;
using ZalmeVia.ViewModels;

namespace ZalmeVia.Views
{
    public partial class MainView : MetroWindow
    {
        public MainView()
        {
            InitializeComponent();
        }

        private void OnClosing(object sender, CancelEventArgs e) => ((MainViewModel)DataContext).OnClose(e);
    }
}
