using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Caliburn.Micro;
using ZalmeVia.Views;

namespace ZalmeVia
{
    public partial class App : Application
    {
        /// <summary>
        /// Composes the shell and its view models with one event aggregator, and shows it in the
        /// main window.
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e)
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(App).Assembly));
            container.ComposeExportedValue<IEventAggregator>(new EventAggregator());
            MainWindow = new MainView { DataContext = container.GetExportedValue<IShell>() };
            MainWindow.Show();
        }
    }
}
