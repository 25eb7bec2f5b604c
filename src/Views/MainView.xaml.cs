/*
 * Main window whose code-behind only forwards menu and button events to its DataContext. App sets
 * that DataContext to the exported IShell, and each handler casts it to MainViewModel, so that
 * export must be a MainViewModel or every handler fails on the cast. The handlers hold no state
 * and add nothing between the event and the view model call.
 */
using System.ComponentModel;
using System.Windows;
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

        /// <summary>
        /// Cast anew on each event, so a handler always reaches the current DataContext.
        /// </summary>
        private MainViewModel ViewModel => (MainViewModel)DataContext;

        /// <summary>
        /// Hands the CancelEventArgs on, so the view model can set Cancel and keep the window open.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e) => ViewModel.OnClose(e);
        private void OpenFile(object sender, RoutedEventArgs e) => ViewModel.OpenFile();
        private void SaveFile(object sender, RoutedEventArgs e) => ViewModel.SaveFile();
        private void SetSettings(object sender, RoutedEventArgs e) => ViewModel.SetSettings();
        private void ShowHistory(object sender, RoutedEventArgs e) => ViewModel.ShowHistory();
        private void OpenHelp(object sender, RoutedEventArgs e) => ViewModel.OpenHelp();
        private void ShowInstructions(object sender, RoutedEventArgs e) => ViewModel.ShowInstructions();
        /// <summary>
        /// These two go to the usage-data child view model, not to MainViewModel itself.
        /// </summary>
        private void SetDefaultAtmPressure(object sender, RoutedEventArgs e) => ViewModel.UsageDataView.SetDefaultAtmPressure();
        private void SetDefault2211Pressure(object sender, RoutedEventArgs e) => ViewModel.UsageDataView.SetDefault2211Pressure();
        private void ShowResults(object sender, RoutedEventArgs e) => ViewModel.ShowResults();
        private void BackToInput(object sender, RoutedEventArgs e) => ViewModel.BackToInput();
        private void ShowPrintout(object sender, RoutedEventArgs e) => ViewModel.ShowPrintout();
        private void BackToResults(object sender, RoutedEventArgs e) => ViewModel.BackToResults();
        private void ShowPrintoutPdf(object sender, RoutedEventArgs e) => ViewModel.ShowPrintoutPdf();
    }
}
