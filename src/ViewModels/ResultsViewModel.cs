/*
 * Exposes a MainModel and a summer flag for result views to bind to, both as plain notifying
 * properties. Replacing MainModel raises a notification, but changes made inside the same model
 * object raise nothing from this class.
 */
using System.ComponentModel.Composition;
using ZalmeVia.Models;
using Caliburn.Micro;

namespace ZalmeVia.ViewModels
{
    [Export(typeof(ResultsViewModel))]
    // ReSharper disable once InconsistentNaming
    internal class ResultsViewModel : PropertyChangedBase, IShell
    {
        private MainModel mainModel;
        private bool isSummer;

        public MainModel MainModel
        {
            get => mainModel;
            set
            {
                mainModel = value;
                NotifyOfPropertyChange(() => MainModel);
            }
        }

        public bool IsSummer
        {
            get => isSummer;
            set
            {
                isSummer = value;
                NotifyOfPropertyChange(() => IsSummer);
            }
        }
    }
}
