/*
 * Main shell view model that holds the input, rotor, housing, project, price and results
 * sub-view-models and moves the user between the input, results and printout tabs. The tab
 * selection setters also set tab visibility, and the results setter rebuilds the calculation model
 * first. Project data goes to .rot2 files through NuskaitomFaila and IssaugomFaila. At startup the
 * constructor applies defaults and then loads a file given on the command line or the auto-saved
 * last.rot2. OnClose writes last.rot2 again on exit. The class also toggles the settings and
 * history flyouts, opens help PDFs, and publishes price changes through the event aggregator.
 */
using System;
using System.Threading;
using System.Windows;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using System.Threading.Tasks;
using System.Reflection;
using ZalmeVia.Models;
using System.Runtime.Serialization;
using System.IO;
using ZalmeVia.ViewModels;
using ZalmeVia.Events;
using ZalmeVia.Views;
using ZalmeVia.Properties;
using MahApps.Metro.Controls.Dialogs;
using System.Diagnostics;

namespace ZalmeVia.ViewModels
{
    /// <summary>
    /// Exported to MEF as IShell, so the container builds it and supplies every constructor
    /// argument.
    /// </summary>
    [Export(typeof(IShell))]
    class MainViewModel : PropertyChangedBase, IShell
    {
        /// <summary>
        /// Kept so PublishPriceChanged can publish later; it is also subscribed to in the
        /// constructor.
        /// </summary>
        private readonly IEventAggregator events;
        /// <summary>
        /// Busy flag, true while ShowPrintoutPdf is running.
        /// </summary>
        private bool isActive = false;
        private bool inputTabIsSelected = false;
        private bool resultsTabIsSelected = false;
        private bool printoutTabIsSelected = false;
        /// <summary>
        /// Visibility defaults to Visible, so both tabs stay visible until InitialValues selects
        /// the input tab.
        /// </summary>
        private Visibility resultsTabVisibility;
        private Visibility printoutTabVisibility;
        private bool settingsFlyout = false;
        private bool historyFlyout = false;
        public UsageDataViewModel UsageDataView { get; private set; }
        public RotorParametersViewModel RotorParametersView { get; private set; }
        public HousingViewModel HousingView { get; private set; }        
        public ProjectInfoViewModel ProjectInfoView { get; private set; }
        public PriceViewModel PriceView { get; private set; }
        public ResultsViewModel ResultsView { get; private set; }
        /// <summary>
        /// Starts from the ChangeLog resource; AppHistory exposes it and can replace it.
        /// </summary>
        private string appHistory = Properties.Resources.ChangeLog;

        [ImportingConstructor]
        public MainViewModel(
                            UsageDataViewModel usageDataViewModel,
                            RotorParametersViewModel rotorParametersViewModel,
                            
                            ProjectInfoViewModel projectInfoViewModel, 
                            HousingViewModel housingViewModel,
                            ResultsViewModel resultsViewModel,
                            PriceViewModel priceViewModel,
                            IEventAggregator events
            )
        {
            // The aggregator is stored before anything else runs, because InitialValues can reach
            // code that publishes events.
            this.events = events;
            events.Subscribe(this);

            UsageDataView = usageDataViewModel;
            RotorParametersView = rotorParametersViewModel;            
            HousingView = housingViewModel;            
            ProjectInfoView = projectInfoViewModel;
            ResultsView = resultsViewModel;
            PriceView = priceViewModel;
            // Defaults are set before a project is loaded, so a loaded file overwrites them, and
            // they remain when no file exists.
            InitialValues();            
            // Element 0 of GetCommandLineArgs is the executable, so a length above 1 means a
            // project path was passed as the first argument.
            if (Environment.GetCommandLineArgs().Length > 1)
                NuskaitomFaila(Environment.GetCommandLineArgs()[1]);
            else
                NuskaitomFaila(AppDomain.CurrentDomain.BaseDirectory + "last.rot2");
        }
        /// <summary>
        /// Saves the current inputs to last.rot2 in the program folder, which the constructor reads
        /// back on the next start.
        /// </summary>
        public void OnClose(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // File.Create replaces any earlier last.rot2, and only an access-denied error is
                // caught here.
                IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last.rot2");
            }
            catch (UnauthorizedAccessException)
            {
                // The program's folder is read-only for this user: the window closes unsaved.
            }
        }
        public void ShowResults()
        {            
          // An empty diameter list leaves no rotor to calculate, so the user stays on the input
          // tab.
          if(RotorParametersView.RotorDiameter.Count == 0)
            {
                // The message call is not awaited, so the method returns while the dialog is still
                // open.
                DialogManager.ShowMessageAsync((MainView)Application.Current.MainWindow, "Error", "Bad flowrates!!!");
                return;
            }
            ResultsTabIsSelected = true;
        }
        public void BackToInput()
        {
            InputTabIsSelected = true;
        }
        public void ShowPrintout()
        {
            // The price section is shown only when the slaptas setting is true; otherwise it is
            // hidden but keeps its layout space.
            PriceView.PriceVisibility = Settings.Default.slaptas ? Visibility.Visible : Visibility.Hidden;
            PrintoutTabIsSelected = true;
            // The date is stamped each time the printout opens, so it shows when the printout was
            // made rather than when the project was created.
            ProjectInfoView.ProjectDate = DateTime.Now;            
        }
        public void BackToResults()
        {
            ResultsTabIsSelected = true;
        }
        public async void ShowPrintoutPdf()
        {
            // Raises the busy flag for the whole PDF build and clears it after the task completes.
            IsActive = true;
            // The task is scheduled with FromCurrentSynchronizationContext, so when this is called
            // from the UI it runs on that context and can read the view models directly.
            await Task.Factory.StartNew(() => {
            ResultsView.MainModel.CreatePdf(ProjectInfoView, HousingView, ResultsView.IsSummer, PriceView.ShowPrice);
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    IsActive = true;                    
                });
            },
                                 CancellationToken.None,
                                 TaskCreationOptions.None,
                                 TaskScheduler.FromCurrentSynchronizationContext());
            // Reached after the awaited task ends, whatever IsActive was set to inside it.
            IsActive = false;
        }
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                NotifyOfPropertyChange(() => IsActive);
            }
        }
        public bool InputTabIsSelected
        {
            get
            {
                return inputTabIsSelected;
            }
            set
            {
                inputTabIsSelected = value;
                NotifyOfPropertyChange(() => InputTabIsSelected);
                // Selecting input hides both later tabs, so the user has to go forward through
                // ShowResults again. Deselecting changes no visibility.
                if(value)
                {
                    ResultsTabVisibility = Visibility.Hidden;
                    PrintoutTabVisibility = Visibility.Hidden;
                }
            }
        }
        public bool ResultsTabIsSelected
        {
            get
            {
                return resultsTabIsSelected;
            }
            set
            {
                // The model is rebuilt from current inputs on every selection, so edits made on
                // the input tab take effect.
                if(value)
                {
                    ResultsView.IsSummer = UsageDataView.SummerMode;
                    // The season is copied into ResultsView first, and the same value is passed to
                    // the new model, so both agree.
                    ResultsView.MainModel = new MainModel(UsageDataView, RotorParametersView, HousingView, ResultsView.IsSummer);
                    // Publishes right after the model is built, so subscribers get its first
                    // output's price.
                    PublishPriceChanged();
                }
                // The flag is stored and announced only after the new model exists, so anything
                // reacting to the change sees fresh results.
                resultsTabIsSelected = value;
                NotifyOfPropertyChange(() => ResultsTabIsSelected);
                if(value)
                {
                    // The printout tab is hidden again here, so after going back it must be
                    // reopened through ShowPrintout.
                    ResultsTabVisibility = Visibility.Visible;
                    PrintoutTabVisibility = Visibility.Hidden;
                }                                              
            }
        }
        public bool PrintoutTabIsSelected
        {
            get
            {
                return printoutTabIsSelected;
            }
            set
            {
                printoutTabIsSelected = value;
                NotifyOfPropertyChange(() => PrintoutTabIsSelected);
                // Only shows the printout tab; deselecting leaves it visible until another tab's
                // setter hides it.
                if (value)
                {                    
                    PrintoutTabVisibility = Visibility.Visible;
                }
            }
        }
        public Visibility ResultsTabVisibility
        {
            get
            {
                return resultsTabVisibility;
            }
            set
            {
                resultsTabVisibility = value;
                NotifyOfPropertyChange(() => ResultsTabVisibility);
            }
        }
        public Visibility PrintoutTabVisibility
        {
            get
            {
                return printoutTabVisibility;
            }
            set
            {
                printoutTabVisibility = value;
                NotifyOfPropertyChange(() => PrintoutTabVisibility);
            }
        }
        /// <summary>
        /// Default inputs used when no project file loads. Winter defaults are 1500 for both flows,
        /// -15 and 20 degrees, and 95 and 40 percent humidity; summer defaults are 1500, 30 and 23
        /// degrees, and 40 and 45 percent.
        /// </summary>
        private void InitialValues()
        {
            // Selected first, so the results and printout tabs start hidden.
            InputTabIsSelected = true;                        
            UsageDataView.SupplyFlowWinter = 1500;
            UsageDataView.ExtractFlowWinter = 1500;
            UsageDataView.OutdoorTemperatureWinter = -15.0;
            UsageDataView.IndoorTemperatureWinter = 20.0;
            UsageDataView.OutdoorRelHumWinter = 95.0;
            UsageDataView.IndoorRelHumWinter = 40.0;
            UsageDataView.SupplyFlowSummer = 1500;
            UsageDataView.ExtractFlowSummer = 1500;
            UsageDataView.OutdoorTemperatureSummer = 30.0;
            UsageDataView.IndoorTemperatureSummer = 23.0;
            UsageDataView.OutdoorRelHumSummer = 40;
            UsageDataView.IndoorRelHumSummer = 45;
            UsageDataView.SummerMode = false;
            UsageDataView.AtmPressure = 101325;            
        }

        public void SetSettings()
        {
            SettingsFlyout = !SettingsFlyout;
        }
        public bool SettingsFlyout
        {
            get
            {
                return settingsFlyout;
            }
            set
            {
                settingsFlyout = value;
                NotifyOfPropertyChange(() => SettingsFlyout);
            }
        }
        public bool HistoryFlyout
        {
            get
            {
                return historyFlyout;
            }
            set
            {
                historyFlyout = value;
                NotifyOfPropertyChange(() => HistoryFlyout);
            }
        }
        /// <summary>
        /// Cancelling the dialog or getting an empty name changes nothing; otherwise the chosen
        /// file replaces the current inputs.
        /// </summary>
        public void OpenFile()
        {          
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.Filter = "ZalmeVia2 Files|*.rot2";
            dlg.Title = "Open ZalmeVia project";
            bool? result = dlg.ShowDialog();

            if (result == true && dlg.FileName != string.Empty)
            {
                NuskaitomFaila(dlg.FileName);
            }           
        }
        /// <summary>
        /// Copies rotor, usage and housing values from a saved RotorProjectSaver into the live view
        /// models. Project info and price are not stored in the file and are left as they are.
        /// </summary>
        private void NuskaitomFaila(string failas)
        {
            // A missing file is skipped silently, which covers the first run with no last.rot2.
            if (!File.Exists(failas))
                return;
            try
            {
                // The binder is given to the serializer to map the type names stored in the file
                // to types while reading.
                NetDataContractSerializer ser = new NetDataContractSerializer() { Binder = new RotorProjectBinder() };
                RotorProjectSaver prodata;
                using (Stream stream = File.OpenRead(failas))
                {
                    prodata = (RotorProjectSaver)ser.ReadObject(stream);
                }
                // Values are assigned one by one, so if an error occurs partway through, the
                // values already copied stay applied.
                RotorParametersView.RotorDiameter = prodata.RotorParametersViewModel.RotorDiameter;
                RotorParametersView.SelectedRotorDiameter = prodata.RotorParametersViewModel.SelectedRotorDiameter;
                RotorParametersView.SelectedFoilIndex = prodata.RotorParametersViewModel.SelectedFoilIndex;
                RotorParametersView.SelectedWaveIndex = prodata.RotorParametersViewModel.SelectedWaveIndex;
                
                UsageDataView.AtmPressure = prodata.UsageDataViewModel.AtmPressure;
                UsageDataView.Dp2211 = prodata.UsageDataViewModel.Dp2211;
                UsageDataView.SupplyFlowWinter = prodata.UsageDataViewModel.SupplyFlowWinter;
                UsageDataView.ExtractFlowWinter = prodata.UsageDataViewModel.ExtractFlowWinter;
                UsageDataView.OutdoorTemperatureWinter = prodata.UsageDataViewModel.OutdoorTemperatureWinter;
                UsageDataView.OutdoorRelHumWinter = prodata.UsageDataViewModel.OutdoorRelHumWinter;
                UsageDataView.IndoorTemperatureWinter = prodata.UsageDataViewModel.IndoorTemperatureWinter;
                UsageDataView.IndoorRelHumWinter = prodata.UsageDataViewModel.IndoorRelHumWinter;
                UsageDataView.SupplyFlowSummer = prodata.UsageDataViewModel.SupplyFlowSummer;
                UsageDataView.ExtractFlowSummer = prodata.UsageDataViewModel.ExtractFlowSummer;
                UsageDataView.OutdoorTemperatureSummer = prodata.UsageDataViewModel.OutdoorTemperatureSummer;
                UsageDataView.OutdoorRelHumSummer = prodata.UsageDataViewModel.OutdoorRelHumSummer;
                UsageDataView.IndoorTemperatureSummer = prodata.UsageDataViewModel.IndoorTemperatureSummer;
                UsageDataView.IndoorRelHumSummer = prodata.UsageDataViewModel.IndoorRelHumSummer;
                // SummerMode is set after the seasonal values it chooses between.
                UsageDataView.SummerMode = prodata.UsageDataViewModel.SummerMode;

                HousingView.HasHousing = prodata.HousingViewModel.HasHousing;
                HousingView.HasPurge = prodata.HousingViewModel.HasPurge;
                HousingView.PurgeType = prodata.HousingViewModel.PurgeType;
                HousingView.HousingVertical = prodata.HousingViewModel.HousingVertical;
                HousingView.DriveAtBottom = prodata.HousingViewModel.DriveAtBottom;
                HousingView.DrivePosition = prodata.HousingViewModel.DrivePosition;
                HousingView.SelectedCasingIndex = prodata.HousingViewModel.SelectedCasingIndex;
                HousingView.CustomDimensions = prodata.HousingViewModel.CustomDimensions;
                HousingView.CasingDepth = prodata.HousingViewModel.CasingDepth;
                HousingView.CasingHeight = prodata.HousingViewModel.CasingHeight;
                HousingView.CasingWidth = prodata.HousingViewModel.CasingWidth;
                HousingView.DriveType = prodata.HousingViewModel.DriveType;
                HousingView.SelectedDriveType = prodata.HousingViewModel.SelectedDriveType;
 
            }
            catch (Exception ex)
            {
                // Any read or cast error is shown to the user, and the method returns without
                // rethrowing.
                MessageBox.Show(ex.Message, "Error");
            }            
        }
        public void SaveFile()
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "ZalmeVia2 Files|*.rot2";
            dlg.Title = "Save ZalmeVia project";

            bool? result = dlg.ShowDialog();

            if (result == true && dlg.FileName != string.Empty)
            {
                IssaugomFaila(dlg.FileName);
            }            
        }
        /// <summary>
        /// Saves only the usage, rotor and housing view models, the same three that NuskaitomFaila
        /// restores. Errors from File.Create or WriteObject are passed to the caller.
        /// </summary>
        private void IssaugomFaila(string filename)
        {

            RotorProjectSaver rotorproject = new RotorProjectSaver(UsageDataView, RotorParametersView,  HousingView);
            NetDataContractSerializer ser = new NetDataContractSerializer();
            using (Stream stream = File.Create(filename))
            {
                ser.WriteObject(stream, rotorproject);
            }
        }
        public void OpenHelp()
        {
            // The relative name is resolved against the current working directory, and
            // Process.Start hands the file to the shell to open.
            if (File.Exists("How to use.pdf"))
                Process.Start("How to use.pdf");
        }
        public void ShowInstructions()
        {
            try
            {
                // Takes two characters starting seven from the end of the first merged
                // dictionary's source. For a source ending in "ResourcesEN.xaml" the result is
                // "EN".
                string language = Application.Current.Resources.MergedDictionaries[0].Source.OriginalString.Substring(Application.Current.Resources.MergedDictionaries[0].Source.OriginalString.Length - 7, 2);                
                // Any other code opens nothing.
                if (language == "EN")
                    Process.Start("InstrukcijaEN.pdf");
                else if (language == "LT")
                    Process.Start("InstrukcijaLT.pdf");
                else if (language == "RU")
                    Process.Start("InstrukcijaRU.pdf");
            }
            catch(Exception)
            {
            }
        }
        public void ShowHistory()
        {
            HistoryFlyout = !HistoryFlyout;
        }
        /// <summary>
        /// Read from the executing assembly's version each time the property is accessed.
        /// </summary>
        public string AppVersion { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
        public string AppHistory { get { return appHistory; } set { appHistory = value; NotifyOfPropertyChange(() => AppHistory); } }

        public void PublishPriceChanged()
        {
            // Returns without publishing when there is no aggregator.
            if (events == null)
                return;
            // Expects RotorOutputData to contain at least one entry, and publishes the first
            // entry's price.
            events.PublishOnUIThread(new PriceChanged() { Price = ResultsView.MainModel.RotorOutputData[0].Price });
        }               
    }
}
