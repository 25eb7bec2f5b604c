/*
 * Holds the project's customer, name, preparer and date for the printout. Each setter raises a
 * change notification so bound fields update. It is exported to MEF under its own type, so the
 * container can inject it into MainViewModel, whose ShowPrintout overwrites ProjectDate. These
 * values are not part of the saved .rot2 project.
 */
using System;
using System.ComponentModel.Composition;
using Caliburn.Micro;

namespace ZalmeVia.ViewModels
{
    [Export(typeof(ProjectInfoViewModel))]
    public class ProjectInfoViewModel : PropertyChangedBase, IShell
    {
        /// <summary>
        /// Starts as the construction time, and ShowPrintout in MainViewModel resets it to the
        /// current time.
        /// </summary>
        private DateTime projectDate = DateTime.Now;
        /// <summary>
        /// Left null until the user enters a value.
        /// </summary>
        private string customerName;
        private string projectName;
        private string preparedBy;

        public DateTime ProjectDate
        {
            get
            {
                return projectDate;
            }
            set
            {
                projectDate = value;
                NotifyOfPropertyChange(() => ProjectDate);
            }
        }
        public string CustomerName
        {
            get
            {
                return customerName;
            }
            set
            {
                customerName = value;
                NotifyOfPropertyChange(() => CustomerName);
            }
        }
        public string ProjectName
        {
            get
            {
                return projectName;
            }
            set
            {
                projectName = value;
                NotifyOfPropertyChange(() => ProjectName);
            }
        }
        public string PreparedBy
        {
            get
            {
                return preparedBy;
            }
            set
            {
                preparedBy = value;
                NotifyOfPropertyChange(() => PreparedBy);
            }
        }
    }
}
