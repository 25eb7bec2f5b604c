// Stand-in for MahApps.Metro (the package is not served): a plain window and a message box in
// place of its styled window and dialogs, with the members ZalmeVia calls.
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogResult
    {
        Negative,
        Affirmative
    }

    public static class DialogManager
    {
        /// <summary>
        /// Shows the message in a modal box owned by the window.
        /// </summary>
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message)
        {
            MessageBox.Show(window, message, title);
            return Task.FromResult(MessageDialogResult.Affirmative);
        }
    }
}
