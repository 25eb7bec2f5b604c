/*
 * Runs a rotor performance calculation for a winter case and, on request, a summer case, and turns
 * the results into a PDF data sheet. Each result array has two slots: index 0 holds winter results
 * and index 1 holds summer results. The filling constructor reads the view models, calls
 * Calculation once or twice and copies its outputs into those slots. CreatePdf reads only the
 * arrays and the project view model to lay out a seven-column FlowDocument table, passes it
 * through two in-memory XPS packages and hands it to ExportToPdf. ExportToPdf converts it to a PDF
 * in the temp folder, stamps a content hash and metadata, sets permissions and opens the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using System.Xml;
using ARotor;
using ZalmeVia.ViewModels;
using Microsoft.Win32;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Security;
using PdfSharp.Xps;
using ZalmeVia.Properties;
using System.Windows.Xps;

namespace ZalmeVia.Models
{
    /// <summary>
    /// Instances come either empty from the default constructor or filled from the view models.
    /// CreatePdf and ExportToPdf need the filled form, because they read slot 0 of these arrays
    /// with no null checks.
    /// </summary>
    public class MainModel
    {
        /// <summary>
        /// Label and unit strings for the data sheet are looked up here by key. The field is set
        /// when the class is first used, so Application.Current must already exist with at least
        /// one merged dictionary. If it does not, the type initializer throws.
        /// </summary>
        private static ResourceDictionary repDict = Application.Current.Resources.MergedDictionaries[0];

        /// <summary>
        /// Outdoor air entering the supply side, per season slot. CreatePdf prints its mass flow,
        /// temperature, humidity, humidity ratio and enthalpy in the input block.
        /// </summary>
        public AirStateData[] SupplyOutdoorData { get; private set; }

        /// <summary>
        /// Supply air after the rotor, per season slot. CreatePdf prints it in the output block,
        /// and its standard volume flow fills the supply cell of the standard air flow row.
        /// </summary>
        public AirStateData[] SupplyIndoorData { get; private set; }

        /// <summary>
        /// Extract air entering the rotor. It sits next to SupplyOutdoorData in the input block and
        /// gives the exhaust standard volume flow.
        /// </summary>
        public AirStateData[] ExhaustIndoorData { get; private set; }

        /// <summary>
        /// Exhaust air leaving the rotor. It is paired with SupplyIndoorData in the output block.
        /// </summary>
        public AirStateData[] ExhaustOutdoorData { get; private set; }

        /// <summary>
        /// Per-stream supply figures: efficiencies, pressure drop, face velocity, total, sensible
        /// and latent capacity, moisture recovery and condensation. Slot 1 is read only when the
        /// sheet is built in summer mode.
        /// </summary>
        public OutputData[] SupplyOutputData { get; private set; }

        /// <summary>
        /// Exhaust-side counterparts. CreatePdf reads only pressure drop, velocity, moisture
        /// recovery and condensation from these.
        /// </summary>
        public OutputData[] ExhaustOutputData { get; private set; }

        /// <summary>
        /// Rotor-level results such as price, nomenclature, rotating speed, EN 13053 efficiency,
        /// dimensions, mass, foil geometry and the housing-related figures. The sheet reads slot 0
        /// only.
        /// </summary>
        public RotorOutputData[] RotorOutputData { get; private set; }

        /// <summary>
        /// Housing as returned by the calculation. CreatePdf branches on slot 0 for housing
        /// presence, purge type and housing type, and prints its casing dimensions.
        /// </summary>
        public HousingData[] HousingData { get; private set; }

        /// <summary>
        /// Drive type, power and protection class. These are printed only when the slot 0 housing
        /// is present.
        /// </summary>
        public ARotor.DriveInfo[] DriveInfo { get; private set; }

        /// <summary>
        /// Foil and wave selection as returned by the calculation. Slot 0 selects the rotor type
        /// text and the foil drawing on the sheet.
        /// </summary>
        public WaveFoil[] WaveFoil { get; private set; }

        /// <summary>
        /// Creates all ten arrays with two slots each and leaves every slot null. The other
        /// constructor fills slot 0, and fills slot 1 only for a summer run.
        /// </summary>
        public MainModel()
        {
            SupplyOutdoorData = new AirStateData[2];
            SupplyIndoorData = new AirStateData[2];
            ExhaustIndoorData = new AirStateData[2];
            ExhaustOutdoorData = new AirStateData[2];
            SupplyOutputData = new OutputData[2];
            ExhaustOutputData = new OutputData[2];
            RotorOutputData = new RotorOutputData[2];
            HousingData = new HousingData[2];
            DriveInfo = new ARotor.DriveInfo[2];
            WaveFoil = new WaveFoil[2];
        }

        /// <summary>
        /// Runs the winter calculation into slot 0 and, when isSummer is true, a second calculation
        /// into slot 1 using summer temperatures, humidities and flows. The chained this() call
        /// runs first, so the arrays exist before any results are stored. Rotor diameter, foil,
        /// wave and housing are read the same way for both runs, so the two seasons differ only in
        /// air states and flows. With isSummer false, slot 1 stays null, and CreatePdf must then
        /// also be called with IsSummer false.
        /// </summary>
        public MainModel(UsageDataViewModel UsageDataViewModel, RotorParametersViewModel RotorParametersViewModel, HousingViewModel HousingViewModel, bool isSummer)
            : this()
        {
            // Outdoor air gets temperature, relative humidity and pressure but no flow. The supply
            // flow travels on supplyIndoorData instead.
            AirStateData outdoorData = new AirStateData
            {
                Temperature = UsageDataViewModel.OutdoorTemperatureWinter,
                RelHumidity = UsageDataViewModel.OutdoorRelHumWinter,
                AtmPressure = UsageDataViewModel.AtmPressure
            };
            // Supply indoor air carries only the standard volume flow and pressure. Its
            // temperature and humidity are results, read back from the calculation for the output
            // block of the sheet.
            AirStateData supplyIndoorData = new AirStateData
            {
                VolumeFlowrateStandard = UsageDataViewModel.SupplyVolFlowWinter,
                AtmPressure = UsageDataViewModel.AtmPressure
            };
            // Extract air is fully given: indoor temperature, humidity, standard extract flow and
            // pressure.
            AirStateData exhaustIndoorData = new AirStateData
            {                
                Temperature = UsageDataViewModel.IndoorTemperatureWinter,
                RelHumidity = UsageDataViewModel.IndoorRelHumWinter,
                VolumeFlowrateStandard = UsageDataViewModel.ExtractVolFlowWinter,
                AtmPressure = UsageDataViewModel.AtmPressure
            };
            int rotorDiameter = RotorParametersViewModel.SelectedRotorDiameter;
            // The selected foil and wave strings are display descriptions, converted here to the
            // FoilType and WaveType enums.
            WaveFoil waveFoil = new WaveFoil
            {
                FoilType = RotorParametersViewModel.SelectedFoilType.GetValueFromDescription<FoilType>(),
                WaveType = RotorParametersViewModel.SelectedWaveHeight.GetValueFromDescription<WaveType>()
            };
            // Housing layout and casing size are copied as they are. The drive type is converted
            // from its description text the same way as foil and wave.
            HousingData housingData = new HousingData
            {
                DrivePosition = HousingViewModel.DrivePosition,
                HasHousing = HousingViewModel.HasHousing,
                HousingType = HousingViewModel.HousingType,
                PurgeType = HousingViewModel.PurgeType,
                DriveType = HousingViewModel.SelectedDriveType.GetValueFromDescription<ARotor.DriveType>(),
                CasingWidth = HousingViewModel.CasingWidth,
                CasingHeight = HousingViewModel.CasingHeight,
                CasingDepth = HousingViewModel.CasingDepth
            };
            // Calculation takes the three air states, the rotor diameter, foil, housing, the
            // Dp2211 value and a price setting with coefficient 1. After construction, its
            // properties hold the results, which the following lines copy one by one into slot 0.
            Calculation calculation = new Calculation(outdoorData, supplyIndoorData, exhaustIndoorData, rotorDiameter, waveFoil, housingData,
                UsageDataViewModel.Dp2211, new PricePassword() { PriceCode = "PRICE_CODE_PLACEHOLDER", PriceCoefficient = 1 }, 0);
            // Slot 0 is the winter run in every case. CreatePdf also uses slot 0 for every
            // single-value entry, such as price, nomenclature, drive and housing.
            SupplyOutdoorData[0] = calculation.SupplyOutdoorData;
            SupplyIndoorData[0] = calculation.SupplyIndoorData;
            ExhaustIndoorData[0] = calculation.ExhaustIndoorData;
            ExhaustOutdoorData[0] = calculation.ExhaustOutdoorData;
            SupplyOutputData[0] = calculation.SupplyOutputData;
            ExhaustOutputData[0] = calculation.ExhaustOutputData;
            RotorOutputData[0] = calculation.RotorOutputData;
            HousingData[0] = calculation.HousingData;
            DriveInfo[0] = calculation.DriveInfo;
            WaveFoil[0] = calculation.WaveFoil;
            // Summer inputs are built as new objects, leaving the winter input objects untouched.
            if (isSummer)
            {
                AirStateData outdoorDataSummer = new AirStateData
                {
                    Temperature = UsageDataViewModel.OutdoorTemperatureSummer,
                    RelHumidity = UsageDataViewModel.OutdoorRelHumSummer,
                    AtmPressure = UsageDataViewModel.AtmPressure
                };
                AirStateData supplyIndoorDataSummer = new AirStateData
                {
                    VolumeFlowrateStandard = UsageDataViewModel.SupplyVolFlowSummer,
                    AtmPressure = UsageDataViewModel.AtmPressure
                };
                AirStateData exhaustIndoorDataSummer = new AirStateData
                {
                    Temperature = UsageDataViewModel.IndoorTemperatureSummer,
                    RelHumidity = UsageDataViewModel.IndoorRelHumSummer,
                    VolumeFlowrateStandard = UsageDataViewModel.ExtractVolFlowSummer,
                    AtmPressure = UsageDataViewModel.AtmPressure
                };
                // Diameter, foil, wave and housing repeat the winter reads, so both slots describe
                // the same rotor under two climates.
                int rotorDiameterSummer = RotorParametersViewModel.SelectedRotorDiameter;
                WaveFoil waveFoilSummer = new WaveFoil
                {
                    FoilType = RotorParametersViewModel.SelectedFoilType.GetValueFromDescription<FoilType>(),
                    WaveType = RotorParametersViewModel.SelectedWaveHeight.GetValueFromDescription<WaveType>()
                };
                HousingData housingDataSummer = new HousingData
                {
                    DrivePosition = HousingViewModel.DrivePosition,
                    HasHousing = HousingViewModel.HasHousing,
                    HousingType = HousingViewModel.HousingType,
                    PurgeType = HousingViewModel.PurgeType,
                    DriveType = HousingViewModel.SelectedDriveType.GetValueFromDescription<ARotor.DriveType>(),
                    CasingWidth = HousingViewModel.CasingWidth,
                    CasingHeight = HousingViewModel.CasingHeight,
                    CasingDepth = HousingViewModel.CasingDepth
                };
                // The calculation variable is reused. This is fine because the winter results were
                // already copied into slot 0 before it is replaced.
                calculation = new Calculation(outdoorDataSummer, supplyIndoorDataSummer, exhaustIndoorDataSummer, rotorDiameterSummer, waveFoilSummer, housingDataSummer, UsageDataViewModel.Dp2211, new PricePassword() { PriceCode = "", PriceCoefficient = 1 }, 0);
                SupplyOutdoorData[1] = calculation.SupplyOutdoorData;
                SupplyIndoorData[1] = calculation.SupplyIndoorData;
                ExhaustIndoorData[1] = calculation.ExhaustIndoorData;
                ExhaustOutdoorData[1] = calculation.ExhaustOutdoorData;
                SupplyOutputData[1] = calculation.SupplyOutputData;
                ExhaustOutputData[1] = calculation.ExhaustOutputData;
                RotorOutputData[1] = calculation.RotorOutputData;
                HousingData[1] = calculation.HousingData;
                DriveInfo[1] = calculation.DriveInfo;
                WaveFoil[1] = calculation.WaveFoil;
            }
        }

        /// <summary>
        /// Builds a semicolon-delimited request from the rotor, foil, wave, winter air data and
        /// housing selections, and returns the result split into fields. It returns the fields when
        /// there are at least 53 and an empty array otherwise. A nonzero return code comes back as
        /// a one-element array. The HandleProcessCorruptedStateExceptions attribute lets the catch
        /// block below receive an AccessViolationException, which the runtime otherwise does not
        /// deliver to managed catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        internal string[] CalcRotorDiam(UsageDataViewModel UsageDataViewModel, RotorParametersViewModel RotorParametersViewModel, HousingViewModel HousingViewModel)
        {
            int rotorDiameter = RotorParametersViewModel.SelectedRotorDiameter;
            // Both codes start as empty strings, so an unmatched enum name adds an empty field to
            // the request instead of a null.
            string foilCode = "";
            string waveCode = "";
            // The foil enum name is mapped to a one-letter code. A name not listed leaves foilCode
            // empty, and the field goes out blank.
            switch (RotorParametersViewModel.SelectedFoilType.GetValueFromDescription<FoilType>().ToString())
            {
                case "AL": foilCode = "N"; break;
                case "AH": foilCode = "H"; break;
                case "AZ": foilCode = "Z"; break;
                case "AZM": foilCode = "M"; break;
            }
            // Wave enum names pass through unchanged. An unlisted name also leaves waveCode empty.
            switch (RotorParametersViewModel.SelectedWaveHeight.GetValueFromDescription<WaveType>().ToString())
            {
                case "UL": waveCode = "UL"; break;
                case "SL": waveCode = "SL"; break;
                case "XL": waveCode = "XL"; break;
                case "L": waveCode = "L"; break;
                case "M": waveCode = "M"; break;
            }
            // The request field order is: foil code, two empty fields, diameter, wave code, supply
            // flow, outdoor temperature and humidity, extract flow, indoor temperature and
            // humidity, a fixed model text, the drive type text, 1 or 0 for housing, atmospheric
            // pressure, and a trailing semicolon. Example: foil AL, diameter 1000 and wave M give
            // a request that starts "N;;;1000;M;".
            string request = foilCode + ";;;" + rotorDiameter + ";" + waveCode + ";" + UsageDataViewModel.SupplyFlowWinter + ";" + UsageDataViewModel.OutdoorTemperatureWinter + ";" + UsageDataViewModel.OutdoorRelHumWinter + ";" + UsageDataViewModel.ExtractFlowWinter + ";" + UsageDataViewModel.IndoorTemperatureWinter + ";" + UsageDataViewModel.IndoorRelHumWinter + ";" + "PN-A1" + ";" + HousingViewModel.SelectedDriveType + ";" + (HousingViewModel.HasHousing ? "1" : "0") + ";" + UsageDataViewModel.AtmPressure + ";";
            // Split takes a char array, so the single separator is wrapped in a one-element array.
            char[] separator = new char[1] { ';' };
            string[] fields;
            // A fixed buffer of 200 NUL characters that is split into fields below.
            string buffer = new string('\0', 200);
            int rCode = 0;
            // A nonzero code is returned as the only element. Callers can tell it apart from a
            // field list because its length is one.
            if (rCode != 0)
            {
                return new string[1] { rCode.ToString() };
            }
            // fields starts as an empty array so it is definitely assigned before the try block
            // and stays empty if the split does not complete.
            fields = new string[0];
            try
            {
                // Split yields one more field than there are semicolons. A buffer with 52
                // separators gives 53 fields, the smallest count this method returns.
                fields = buffer.Split(separator);
            }
            catch (AccessViolationException)
            {
                // On an access violation, the method calls itself with the same three view models
                // and returns whatever that call returns.
                return CalcRotorDiam(UsageDataViewModel, RotorParametersViewModel, HousingViewModel);
            }
            // A result with fewer than 53 fields is incomplete. Repeating the call cannot fill
            // the buffer, so no fields are returned.
            if (fields.Length < 53)
            {
                return new string[0];
            }
            // The full array is returned, including any empty field that follows a trailing
            // semicolon. Callers read fields by position.
            return fields;
        }

        /// <summary>
        /// Builds the data sheet as one FlowDocument table, writes it through two in-memory XPS
        /// packages and passes the resulting viewer to ExportToPdf. Values come from the arrays
        /// filled by the constructor: slot 0 always, slot 1 only when IsSummer is true. IsSummer
        /// must therefore match the summer run done at construction. showPrice matters only when
        /// the price setting is on and the winter price is positive.
        /// </summary>
        internal void CreatePdf(ProjectInfoViewModel ProjectInfoViewModel, HousingViewModel HousingViewModel, bool IsSummer, bool showPrice)
        {
            // The viewer is not placed in any window here. It only carries the final fixed
            // document to ExportToPdf.
            DocumentViewer documentControl = new DocumentViewer();
            MemoryStream memoryStream = new MemoryStream();
            // The first package lives only in memoryStream and receives a plain rendering of the
            // flow document.
            Package package = Package.Open(memoryStream, FileMode.Create, FileAccess.ReadWrite);
            Uri uri = new Uri("pack://InMemoryDocument.xps");
            // PackageStore.AddPackage throws when its URI is already registered. Removing any
            // package left under this URI by an earlier call first lets CreatePdf run more than
            // once in a session.
            PackageStore.RemovePackage(uri);
            PackageStore.AddPackage(uri, package);
            // The XpsDocument is bound to the registered URI so its parts can be resolved through
            // the pack scheme.
            XpsDocument document = new XpsDocument(package, CompressionOption.Fast, uri.AbsoluteUri);
            XpsDocumentWriter xpsDocumentWriter = XpsDocument.CreateXpsDocumentWriter(document);
            FlowDocument flowDocument = new FlowDocument();
            // Page size is in device-independent units at 96 per inch: 210 mm / 25.4 × 96 = 793.70
            // and 297 mm / 25.4 × 96 = 1122.52, which is A4 portrait.
            flowDocument.PageWidth = 793.7007874015748;
            flowDocument.PageHeight = 1122.51968503937;
            // Making the column as wide as the page keeps the flow document from splitting the
            // content into several side-by-side columns.
            flowDocument.ColumnWidth = flowDocument.PageWidth;
            // Thickness order is left, top, right, bottom. The width left for content is 793.70 −
            // 67.2 − 33.6 = 692.9, which matches the sum of the seven column widths set below.
            flowDocument.PagePadding = new Thickness(67.199999999999989, 83.6, 33.599999999999994, 50);
            // Calibri is tried first, and Times New Roman is used when Calibri is not installed.
            FontFamily fontFamily = new FontFamily("Calibri, Times New Roman");
            Table table = new Table()
            {
                Margin = new Thickness(0, 7, 0, 0),
                FontFamily = fontFamily,
                FontSize = 12,
                CellSpacing = 0
            };
            // Seven columns: 0 for the label, 1 for the unit, 2 and 3 for winter supply and
            // exhaust, 4 for a narrow gap, and 5 and 6 for summer supply and exhaust. Rows for
            // winter only stop after column 3.
            for (int i = 0; i < 7; i++)
            {
                table.Columns.Add(new TableColumn());
            }
            // The widths add up to 218 + 87 + 94 + 94 + 11.9 + 94 + 94 = 692.9, exactly the
            // content width left by the page padding. Changing one width without the others
            // changes the fit.
            table.Columns[0].Width = new GridLength(218);
            table.Columns[1].Width = new GridLength(87);
            table.Columns[2].Width = new GridLength(94);
            table.Columns[3].Width = new GridLength(94);
            table.Columns[4].Width = new GridLength(11.9);
            table.Columns[5].Width = new GridLength(94);
            table.Columns[6].Width = new GridLength(94);
            // The whole sheet is one row group. Rows are later addressed by fixed index (0 and 6)
            // and by Count − 15, so the number and order of rows added before those points must
            // stay as they are.
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups[0].Rows.Add(new TableRow());
            TableRow tableRow = table.RowGroups[0].Rows[0];
            // Rows 0 to 3 form the header: the label in column 0 and the value spanning columns 1
            // to 3. This leaves columns 4 to 6 free for the logo added later.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["date"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ProjectInfoViewModel.ProjectDate.ToShortDateString()))));
            tableRow.Cells[1].ColumnSpan = 3;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["customer"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ProjectInfoViewModel.CustomerName))));
            tableRow.Cells[1].ColumnSpan = 3;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["project"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ProjectInfoViewModel.ProjectName))));
            tableRow.Cells[1].ColumnSpan = 3;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["preparedBy"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ProjectInfoViewModel.PreparedBy))));
            tableRow.Cells[1].ColumnSpan = 3;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            // Row 4 is the price row. The currency sign sits in column 1 with no span, and the
            // amount, when shown, goes in column 2.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["price"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("€"))));
            // The amount appears only when the application setting, showPrice and a positive
            // winter price all hold. Otherwise the row ends after the currency sign. Example: a
            // price of 1234.5 prints as 1234.50.
            if (Settings.Default.slaptas)
                if (showPrice)
                    if (RotorOutputData[0].Price > 0)
                        tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].Price.ToString("0.00")))));
            // The logo is a XAML Viewbox loaded from an application resource. It is wrapped in an
            // inline container so it can sit inside a paragraph.
            InlineUIContainer logoContainer = new InlineUIContainer();
            Viewbox logo = (Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Logos/EuroventRotor.xaml", UriKind.Relative)).Stream));
            logoContainer.Child = logo;
            // Back to row 0: an empty cell fills column 4, then the logo cell spans columns 5 and
            // 6 and rows 0 to 4, alongside the whole header block.
            tableRow = table.RowGroups[0].Rows[0];

            tableRow.Cells.Add(new TableCell(new Paragraph()));
            tableRow.Cells.Add(new TableCell(new Paragraph(logoContainer)));
            tableRow.Cells[3].ColumnSpan = 2;
            tableRow.Cells[3].RowSpan = 5;
            // Row 5 is a spacer. A row holding one empty cell at font size 6 acts as a thin
            // vertical gap, and the same pattern separates the blocks further down.
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph()));
            tableRow.Cells[0].FontSize = 6;
            // Row 6 holds the rotor nomenclature in bold across columns 0 to 3. Its columns 4 to 6
            // are filled later with the second image.
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].Nomenclature))));
            tableRow.Cells[0].FontWeight = FontWeights.DemiBold;
            tableRow.Cells[0].ColumnSpan = 4;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            // Row 7 shows the rotor type. The description depends only on the foil: AL gives the
            // condensation text, and every other foil gives the enthalpy text.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["rotorType"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].ColumnSpan = 2;
            if (WaveFoil[0].FoilType == FoilType.AL)
            {
                tableRow.Cells[2].Blocks.Add(new Paragraph(new Run(repDict["condensationRotor"].ToString())));
            }
            else
            {
                tableRow.Cells[2].Blocks.Add(new Paragraph(new Run(repDict["enthalpyRotor"].ToString())));
            }
            // Back to row 6: the new empty cell falls in column 4 because cell 0 spans four
            // columns. The image cell then covers columns 5 and 6 over six rows, rows 6 to 11.
            tableRow = table.RowGroups[0].Rows[6];
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            Image image = new Image();
            // Unlike the XAML resources, this image is a bitmap loaded through a full pack URI
            // from the application assembly.
            image.Source = new BitmapImage(new Uri("pack://application:,,,/ZalmeVia;component/Resources/Logos/TUV_logo.jpg", UriKind.RelativeOrAbsolute));
            image.Width = 90;
            tableRow.Cells[2].Blocks.Add(new BlockUIContainer(image));
            tableRow.Cells[2].ColumnSpan = 2;
            tableRow.Cells[2].RowSpan = 6;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            // Rows 8 to 10 show atmospheric pressure, rotating speed and energy efficiency, each
            // as label, unit and a value spanning columns 2 and 3.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["atmosphericPressure"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["paDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[0].AtmPressure.ToString()))));
            tableRow.Cells[2].ColumnSpan = 2;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["rotatingSpeed"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["rpmDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].RotatingSpeed.ToString()))));
            tableRow.Cells[2].ColumnSpan = 2;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["energyEfficiency"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            // Efficiency is printed with one decimal, followed by its class in parentheses.
            // Example: 72.36 with class X prints as "72.4 (X)".
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].EN13053Efficiency.ToString("0.0") + " (" + RotorOutputData[0].EN13053EfficiencyClass + ")"))));
            tableRow.Cells[2].ColumnSpan = 2;
            // Row 11 is an empty row. It is the last of the six rows spanned by the image.
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell());
            // Row 12 heads the season groups. Column 0 spans columns 0 and 1, and the heating
            // title spans columns 2 and 3 with a grey bottom rule. In summer mode, a gap cell and
            // the cooling title over columns 5 and 6 follow.
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            tableRow.Cells[0].ColumnSpan = 2;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["heatingMode"].ToString()))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells[1].ColumnSpan = 2;
            tableRow.Cells[1].BorderBrush = Brushes.Gray;
            tableRow.Cells[1].BorderThickness = new Thickness(0, 0, 0, 1);
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["coolingMode"].ToString()))));
                tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
                tableRow.Cells[3].ColumnSpan = 2;
                tableRow.Cells[3].BorderBrush = Brushes.Gray;
                tableRow.Cells[3].BorderThickness = new Thickness(0, 0, 0, 1);
            }
            // Row 13 names the supply and exhaust columns under each season title that is present.
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            tableRow.Cells[0].ColumnSpan = 2;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["supply"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["exhaust"].ToString()))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["supply"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["exhaust"].ToString()))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];



            // The temperature efficiency label is built from separate inlines so that a check mark
            // and a label can follow the text in the same cell.
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(repDict["tempEfficiency"].ToString());
            // At 67 or more, a check mark is added, followed by "ErP 2018" at 73 or more and by
            // "ErP 2016" below 73. Example: 70.0 gives the check mark with ErP 2016, and 66.9
            // gives the plain label.
            if (SupplyOutputData[0].TemperatureEfficiency >= 67)
            {
                InlineUIContainer checkMarkContainer = new InlineUIContainer();
                Viewbox checkMark = (Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Logos/checked.xaml", UriKind.Relative)).Stream));
                // The check mark is scaled to 12 × 12 to match the 12-point table font and is
                // centred on the text baseline.
                checkMark.Height = 12;
                checkMark.Width = 12;
                checkMarkContainer.Child = checkMark;
                checkMarkContainer.BaselineAlignment = BaselineAlignment.Center;
                paragraph.Inlines.Add("   ");
                paragraph.Inlines.Add(checkMarkContainer);

                if (SupplyOutputData[0].TemperatureEfficiency >= 73)
                {
                    paragraph.Inlines.Add("ErP 2018");
                }
                else
                {
                    paragraph.Inlines.Add("ErP 2016");
                }
            }

            // Efficiencies are supply-side figures only, so the exhaust column gets an empty cell.
            // Each efficiency and capacity row below follows the same pattern.
            tableRow.Cells.Add(new TableCell(paragraph));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[0].TemperatureEfficiency.ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            if (IsSummer)
            {
                // Summer cells follow one pattern throughout: an empty cell for the gap column 4,
                // then supply and exhaust values in columns 5 and 6.
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[1].TemperatureEfficiency.ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["humEfficiency"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[0].HumidityEfficiency.ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[1].HumidityEfficiency.ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["enthalpyEfficiency"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[0].EnthalpyEfficiency.ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[1].EnthalpyEfficiency.ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["pressureDrop"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["paDim"].ToString()))));
            // Pressure drop is rounded to whole pascals, for example 123.6 gives 124.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[0].PressureDrop.ToString("0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutputData[0].PressureDrop.ToString("0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[1].PressureDrop.ToString("0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutputData[1].PressureDrop.ToString("0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["airFaceVelocity"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["mpsDim"].ToString()))));
            // Face velocity is shown with two decimals, for example 2.456 gives 2.46.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[0].Velocity.ToString("0.00")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutputData[0].Velocity.ToString("0.00")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[1].Velocity.ToString("0.00")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutputData[1].Velocity.ToString("0.00")))));
            }
            // Standard air flow comes from the indoor-side states, because the standard volume
            // flows were given as inputs on supplyIndoorData and exhaustIndoorData.
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["standardAirFlowRate"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["m3phDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[0].VolumeFlowrateStandard.ToString("0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustIndoorData[0].VolumeFlowrateStandard.ToString("0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[1].VolumeFlowrateStandard.ToString("0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustIndoorData[1].VolumeFlowrateStandard.ToString("0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
            tableRow.Cells[0].FontSize = 6;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            // The input block title spans all seven columns.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["inputParameters"].ToString()))));
            tableRow.Cells[0].FontWeight = FontWeights.DemiBold;
            tableRow.Cells[0].ColumnSpan = 7;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            // The input rows pair outdoor supply air with indoor extract air, the two streams
            // entering the rotor.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["massFlowRate"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kgphDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutdoorData[0].MassFlowrate.ToString("0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustIndoorData[0].MassFlowrate.ToString("0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutdoorData[1].MassFlowrate.ToString("0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustIndoorData[1].MassFlowrate.ToString("0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["temperature"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["cDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutdoorData[0].Temperature.ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustIndoorData[0].Temperature.ToString("0.0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutdoorData[1].Temperature.ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustIndoorData[1].Temperature.ToString("0.0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["relativeHumidity"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutdoorData[0].RelHumidity.ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustIndoorData[0].RelHumidity.ToString("0.0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutdoorData[1].RelHumidity.ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustIndoorData[1].RelHumidity.ToString("0.0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["humidityRatio"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["gpkgDim"].ToString()))));
            // Humidity ratio is multiplied by 1000 to fit the g/kg unit label, for example 0.0052
            // gives 5.20.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * SupplyOutdoorData[0].HumRatio).ToString("0.00")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * ExhaustIndoorData[0].HumRatio).ToString("0.00")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * SupplyOutdoorData[1].HumRatio).ToString("0.00")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * ExhaustIndoorData[1].HumRatio).ToString("0.00")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["enthalpy"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kjpkgDim"].ToString()))));
            // Enthalpy is multiplied by 0.001 to fit the kJ/kg unit label, for example 25300 gives
            // 25.3.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyOutdoorData[0].Enthalpy).ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * ExhaustIndoorData[0].Enthalpy).ToString("0.0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyOutdoorData[1].Enthalpy).ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * ExhaustIndoorData[1].Enthalpy).ToString("0.0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
            tableRow.Cells[0].FontSize = 6;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["outputParameters"].ToString()))));
            tableRow.Cells[0].FontWeight = FontWeights.DemiBold;
            tableRow.Cells[0].ColumnSpan = 7;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            // The output rows pair supply air after the rotor with exhaust air after the rotor.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["massFlowRate"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kgphDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[0].MassFlowrate.ToString("0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutdoorData[0].MassFlowrate.ToString("0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[1].MassFlowrate.ToString("0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutdoorData[1].MassFlowrate.ToString("0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["temperature"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["cDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[0].Temperature.ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutdoorData[0].Temperature.ToString("0.0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[1].Temperature.ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutdoorData[1].Temperature.ToString("0.0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["relativeHumidity"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[0].RelHumidity.ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutdoorData[0].RelHumidity.ToString("0.0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyIndoorData[1].RelHumidity.ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutdoorData[1].RelHumidity.ToString("0.0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["humidityRatio"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["gpkgDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * SupplyIndoorData[0].HumRatio).ToString("0.00")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * ExhaustOutdoorData[0].HumRatio).ToString("0.00")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * SupplyIndoorData[1].HumRatio).ToString("0.00")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * ExhaustOutdoorData[1].HumRatio).ToString("0.00")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["enthalpy"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kjpkgDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyIndoorData[0].Enthalpy).ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * ExhaustOutdoorData[0].Enthalpy).ToString("0.0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyIndoorData[1].Enthalpy).ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * ExhaustOutdoorData[1].Enthalpy).ToString("0.0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
            tableRow.Cells[0].FontSize = 6;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["totalHeat"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kwDim"].ToString()))));
            // Capacities are multiplied by 0.001 to fit the kW label, for example 12345 gives
            // 12.3.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyOutputData[0].TotalCapacity).ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyOutputData[1].TotalCapacity).ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["sensibleHeat"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kwDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyOutputData[0].SensibleCapacity).ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyOutputData[1].SensibleCapacity).ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["latentHeat"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kwDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyOutputData[0].LatentCapacity).ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((0.001 * SupplyOutputData[1].LatentCapacity).ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
            tableRow.Cells[0].FontSize = 6;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["moistureRecovery"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["gpkgDim"].ToString()))));
            // Moisture recovery is scaled by 1000 to g/kg like the humidity ratio but shown with
            // one decimal, for example 0.00148 gives 1.5.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * SupplyOutputData[0].MoistureRecovery).ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * ExhaustOutputData[0].MoistureRecovery).ToString("0.0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * SupplyOutputData[1].MoistureRecovery).ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run((1000 * ExhaustOutputData[1].MoistureRecovery).ToString("0.0")))));
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["condensateFlowRate"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kgphDim"].ToString()))));
            // Condensate flow is shown in kg/h with one decimal for both streams.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[0].Condensation.ToString("0.0")))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutputData[0].Condensation.ToString("0.0")))));
            if (IsSummer)
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(SupplyOutputData[1].Condensation.ToString("0.0")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(ExhaustOutputData[1].Condensation.ToString("0.0")))));
            }
            else
            {
                // In winter-only mode, three empty cells bring this row to seven cells so the
                // border loop below can index cells 0 to 6 without going out of range.
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell());
            }
            // A grey bottom rule under all seven columns closes the performance block.
            for (int j = 0; j < 7; j++)
            {
                tableRow.Cells[j].BorderBrush = Brushes.Gray;
                tableRow.Cells[j].BorderThickness = new Thickness(0, 0, 0, 1);
            }
            // The pressure-difference, OACF and EATR rows and the purge angle appear only when a
            // housing is present.
            if (HousingData[0].HasHousing)
            {
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                tableRow.Cells[0].FontSize = 6;
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                // The label is written with Unicode subscript characters. The value is rounded to
                // whole pascals.
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("Δ𝑝₂₂_₁₁"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["paDim"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].dp2211.ToString("0")))));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("OACF"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].OACF.ToString("0.00")))));
                // The explanatory text beside each value spans columns 3 to 6.
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["oacf"].ToString()))));
                tableRow.Cells[3].ColumnSpan = 4;
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("EATR"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("%"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].EATR.ToString("0.00")))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["eatr"].ToString()))));
                tableRow.Cells[3].ColumnSpan = 4;
                // The purge angle row appears for every purge type except Po, and always shows 5
                // degrees.
                if (HousingData[0].PurgeType != PurgeType.Po)
                {
                    table.RowGroups[0].Rows.Add(new TableRow());
                    tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                    tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["purgeAngle"].ToString()))));
                    tableRow.Cells.Add(new TableCell(new Paragraph(new Run("°"))));
                    tableRow.Cells.Add(new TableCell(new Paragraph(new Run("5"))));
                }
            }
            // This rules the first three cells of whichever row came last. With a housing, that is
            // the EATR or purge angle row. Without one, it is the condensate row, which the loop
            // above already ruled.
            for (int j = 0; j < 3; j++)
            {
                tableRow.Cells[j].BorderBrush = Brushes.Gray;
                tableRow.Cells[j].BorderThickness = new Thickness(0, 0, 0, 1);
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
            tableRow.Cells[0].FontSize = 6;
            // With a housing, drive type, power and protection class follow. Without one, three
            // empty rows take their place. Both branches add three rows, which keeps the Count −
            // 15 anchor used for the drawings on the same relative row.
            if (HousingData[0].HasHousing)
            {
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["drive"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(DriveInfo[0].DriveType.ToString()))));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["power"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["wDim"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(DriveInfo[0].Power.ToString("0")))));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["protectionClass"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(DriveInfo[0].ProtectionClass))));
                for (int j = 0; j < 3; j++)
                {
                    tableRow.Cells[j].BorderBrush = Brushes.Gray;
                    tableRow.Cells[j].BorderThickness = new Thickness(0, 0, 0, 1);
                }
            }
            else
            {
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
            }
            // After a spacer, rotor diameter, internal length and basic material are printed for
            // every rotor, and a bottom rule closes the group.
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
            tableRow.Cells[0].FontSize = 6;
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["rotorDiameter"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["mmDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].Diameter.ToString()))));
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["internalLength"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["mmDim"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].InternalLength.ToString()))));
            table.RowGroups[0].Rows.Add(new TableRow());
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["basicMaterial"].ToString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].BasicMaterial))));
            for (int j = 0; j < 3; j++)
            {
                tableRow.Cells[j].BorderBrush = Brushes.Gray;
                tableRow.Cells[j].BorderThickness = new Thickness(0, 0, 0, 1);
            }
            // A, B and C are the casing width, height and depth in mm. They are followed by the
            // approximate mass and three empty rows that give the drawings room for their 15-row
            // span.
            if (HousingData[0].HasHousing)
            {
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                tableRow.Cells[0].FontSize = 6;
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("A"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["mmDim"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(HousingData[0].CasingWidth.ToString()))));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("B"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["mmDim"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(HousingData[0].CasingHeight.ToString()))));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("C"))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["mmDim"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(HousingData[0].CasingDepth.ToString()))));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["massApprox"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kgDim"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].Mass.ToString("0")))));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                // Count − 15 lands on the drive row. It is followed by power, protection class, a
                // spacer, diameter, internal length and basic material (6 rows), then a spacer, A,
                // B, C, mass and three empty rows (8 rows), so 1 + 6 + 8 = 15. The drive row has
                // three cells, so the new one becomes cell 3.
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 15];
                InlineUIContainer schematicContainer = new InlineUIContainer();
                string filePath = "";
                // Schematic choice: purge type Po picks one of two drawings by housing type A or
                // any other type. Otherwise, housing type A maps purges A to D onto drawings A1 to
                // D1, and other housing types map them onto E1 to H1.
                if (HousingData[0].PurgeType == PurgeType.Po)
                {
                    if (HousingData[0].HousingType == ARotor.HousingType.A)
                    {
                        filePath = "ZalmeVia;component/Resources/Schemos/PN-A1.xaml";
                    }
                    else
                    {
                        filePath = "ZalmeVia;component/Resources/Schemos/PN-E1.xaml";
                    }
                }
                else
                {
                    if (HousingData[0].HousingType == ARotor.HousingType.A)
                    {
                        if (HousingData[0].PurgeType == PurgeType.A)
                        {
                            filePath = "ZalmeVia;component/Resources/Schemos/A1.xaml";
                        }
                        else if (HousingData[0].PurgeType == PurgeType.B)
                        {
                            filePath = "ZalmeVia;component/Resources/Schemos/B1.xaml";
                        }
                        else if (HousingData[0].PurgeType == PurgeType.C)
                        {
                            filePath = "ZalmeVia;component/Resources/Schemos/C1.xaml";
                        }
                        else if (HousingData[0].PurgeType == PurgeType.D)
                        {
                            filePath = "ZalmeVia;component/Resources/Schemos/D1.xaml";
                        }
                    }
                    else
                    {
                        if (HousingData[0].PurgeType == PurgeType.A)
                        {
                            filePath = "ZalmeVia;component/Resources/Schemos/E1.xaml";
                        }
                        else if (HousingData[0].PurgeType == PurgeType.B)
                        {
                            filePath = "ZalmeVia;component/Resources/Schemos/F1.xaml";
                        }
                        else if (HousingData[0].PurgeType == PurgeType.C)
                        {
                            filePath = "ZalmeVia;component/Resources/Schemos/G1.xaml";
                        }
                        else if (HousingData[0].PurgeType == PurgeType.D)
                        {
                            filePath = "ZalmeVia;component/Resources/Schemos/H1.xaml";
                        }
                    }
                }
                // Setting only the Viewbox width keeps the drawing's aspect ratio. Its cell spans
                // columns 3 to 5 and all 15 rows down to the end of the table.
                Viewbox schematic = (Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(filePath, UriKind.Relative)).Stream));
                schematic.Width = 150;
                schematicContainer.Child = schematic;
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells[3].ColumnSpan = 3;
                tableRow.Cells[3].Blocks.Add(new Paragraph(schematicContainer) { Margin = new Thickness(40, 10, 0, 10) });
                tableRow.Cells[3].RowSpan = 15;
            }
            else
            {
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                tableRow.Cells[0].FontSize = 6;
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["massApprox"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(repDict["kgDim"].ToString()))));
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RotorOutputData[0].Mass.ToString("0")))));
                InlineUIContainer schematicContainer = new InlineUIContainer();
                Viewbox schematic = (Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("ZalmeVia;component/Resources/Schemos/N.xaml", UriKind.Relative)).Stream));
                schematic.Width = 150;
                schematicContainer.Child = schematic;
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                table.RowGroups[0].Rows.Add(new TableRow());
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run())));
                // That anchor row holds a single empty cell, so cells 1 and 2 pad columns 1 and 2,
                // and cell 3 spans columns 3 to 5. The top margin of 34 instead of 10 moves the
                // drawing lower in its cell.
                tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 15];
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells[3].ColumnSpan = 3;
                tableRow.Cells[3].Blocks.Add(new Paragraph(schematicContainer) { Margin = new Thickness(40, 34, 0, 0) });
                tableRow.Cells[3].RowSpan = 15;
            }
            // The foil drawing is chosen by foil type, and AH and AZ share one drawing.
            string path = "";
            switch (WaveFoil[0].FoilType)
            {
                case FoilType.AL:
                    path = "ZalmeVia;component/Resources/Schemos/FoilType/repAL.xaml";
                    break;
                case FoilType.AH:
                case FoilType.AZ:
                    path = "ZalmeVia;component/Resources/Schemos/FoilType/repAHAZ.xaml";
                    break;
                case FoilType.AZM:
                    path = "ZalmeVia;component/Resources/Schemos/FoilType/repAZM.xaml";
                    break;
            }
            InlineUIContainer foilContainer = new InlineUIContainer();
            Viewbox foilDrawing = (Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path, UriKind.Relative)).Stream));
            // Canvas children 1 to 3 are the text labels for wave height, wave length and
            // thickness, so the resource's child order must stay as it is. The format 0.0# shows
            // one or two decimals: 2 gives 2.0 and 1.95 gives 1.95.
            foilDrawing.Width = 70;
            ((foilDrawing.Child as Canvas).Children[1] as TextBlock).Text = RotorOutputData[0].WaveHeight.ToString("0.0#") + " " + repDict["mmDim"].ToString();
            ((foilDrawing.Child as Canvas).Children[2] as TextBlock).Text = RotorOutputData[0].WaveLength.ToString("0.0#") + " " + repDict["mmDim"].ToString();
            ((foilDrawing.Child as Canvas).Children[3] as TextBlock).Text = RotorOutputData[0].Thickness.ToString("0.00") + " " + repDict["mmDim"].ToString();
            // Child 4 shows a fixed 0.07 mm for AZM and repeats the thickness for every other
            // foil.
            if (WaveFoil[0].FoilType == FoilType.AZM)
            {
                ((foilDrawing.Child as Canvas).Children[4] as TextBlock).Text = (0.07).ToString("0.00") + " " + repDict["mmDim"].ToString();
            }
            else
            {
                ((foilDrawing.Child as Canvas).Children[4] as TextBlock).Text = RotorOutputData[0].Thickness.ToString("0.00") + " " + repDict["mmDim"].ToString();
            }
            foilContainer.Child = foilDrawing;
            // This is the same anchor row. The foil drawing becomes cell 4 and lands in column 6,
            // because cell 3 spans three columns.
            tableRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 15];
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[4].Blocks.Add(new Paragraph(foilContainer) { Margin = new Thickness(22, 0, 0, 0) });
            tableRow.Cells[4].RowSpan = 15;
            // Every cell gets 0.5 units of padding above and below and none at the sides. This
            // runs after all rows exist, so cells added late are included too.
            foreach (TableRow row in table.RowGroups[0].Rows)
            {
                foreach (TableCell cell in row.Cells)
                {
                    cell.Padding = new Thickness(0, 0.5, 0, 0.5);
                }
            }
            // The finished table is the only block in the document.
            flowDocument.Blocks.Add(table);
            // The plain flow document is written to the first in-memory XPS package, which drives
            // its pagination before the headered paginator is built on the same document.
            xpsDocumentWriter.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);
            // The headered paginator wraps the same flow document together with the two warning
            // texts from the resources. It is written to the second package below.
            HeaderedFlowDocumentPaginator documentPaginator = new HeaderedFlowDocumentPaginator(flowDocument, repDict["warningRange"].ToString(), repDict["warningFreezing"].ToString());
            // The first package and its stream are closed before the second package is created.
            document.Close();
            package.Close();
            memoryStream.Close();
            // The second in-memory package is registered under its own URI with the same
            // remove-then-add step as the first.
            Package package2 = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            Uri uri2 = new Uri("pack://InMemoryDocument2.xps");
            PackageStore.RemovePackage(uri2);
            PackageStore.AddPackage(uri2, package2);
            XpsDocument document2 = new XpsDocument(package2, CompressionOption.Fast, uri2.AbsoluteUri);
            XpsDocumentWriter xpsDocumentWriter2 = XpsDocument.CreateXpsDocumentWriter(document2);
            xpsDocumentWriter2.Write(documentPaginator);
            // The headered pages are read back as a fixed document sequence for the viewer before
            // document2 is closed.
            documentControl.Document = document2.GetFixedDocumentSequence();
            document2.Close();
            ExportToPdf(documentControl);
        }

        /// <summary>
        /// Writes the viewer's document to XPS in memory and converts it to a PDF file. It then
        /// reopens that file to add a content hash and metadata, sets permissions, saves it in
        /// place and opens it with the shell. The dialog object only supplies the file name, which
        /// points into the temp folder and is named after the slot 0 nomenclature.
        /// </summary>
        internal void ExportToPdf(DocumentViewer dv)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*",
                DefaultExt = "pdf",
                AddExtension = true,
                InitialDirectory = Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.Desktop))
            };
            // The starting name is the temp folder plus the nomenclature and .pdf. If that file
            // exists, the loop tries suffixes _000, _001 and so on. Example: with X.pdf and
            // X_000.pdf present, the result is X_001.pdf.
            saveFileDialog.FileName = Path.GetTempPath() + RotorOutputData[0].Nomenclature + ".pdf";
            int counter = 0;
            while (File.Exists(saveFileDialog.FileName))
            {
                saveFileDialog.FileName = Path.GetTempPath() + RotorOutputData[0].Nomenclature + "_" + counter++.ToString("000") + ".pdf";
            }
            // The viewer's document is written into a fresh in-memory package. Closing the
            // XpsDocument and the package flushes it into memoryStream, which stays open for the
            // converter.
            MemoryStream memoryStream = new MemoryStream();
            Package container = Package.Open(memoryStream, FileMode.Create, FileAccess.ReadWrite);
            XpsDocument xpsDocument = new XpsDocument(container);
            XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(((IDocumentPaginatorSource)dv.Document).DocumentPaginator);
            xpsDocument.Close();
            container.Close();
            string fileName = saveFileDialog.FileName;
            PdfSharp.Xps.XpsModel.XpsDocument xpsDocument2 = PdfSharp.Xps.XpsModel.XpsDocument.Open(memoryStream);
            // A name that does not end in .pdf gets its extension replaced before conversion. This
            // way the reopen, save and launch below all use the same .pdf path.
            if (Path.GetExtension(fileName).ToLower() == ".pdf")
            {
                XpsConverter.Convert(xpsDocument2, fileName, 0);
            }
            else
            {
                fileName = Path.ChangeExtension(fileName, "pdf");
                XpsConverter.Convert(xpsDocument2, fileName, 0);
            }
            // The XPS model is closed once the PDF exists. The memory stream is closed only after
            // the PDF has been saved.
            xpsDocument2.Close();
            // The converted file is reopened for modification so the hash, metadata and
            // permissions can be added and saved to the same path.
            using (PdfDocument pdfDocument = PdfReader.Open(fileName, "some text"))
            {
                // Each page's content stream is read and serialised back with ToContent, and the
                // byte lengths are summed so one buffer can hold them all.
                List<byte[]> pageContents = new List<byte[]>();
                int contentLength = 0;
                for (int i = 0; i < pdfDocument.PageCount; i++)
                {
                    pageContents.Add(PdfSharp.Pdf.Content.ContentReader.ReadContent(pdfDocument.Pages[i]).ToContent());
                    contentLength += pageContents[i].Length;
                }
                // Pages are joined in order. Example: with pages of 1200 and 800 bytes, the buffer
                // is 2000 bytes and page 2 starts at offset 1200.
                byte[] buffer = new byte[contentLength];
                int offset = 0;
                for (int j = 0; j < pdfDocument.PageCount; j++)
                {
                    Buffer.BlockCopy(pageContents[j], 0, buffer, offset, pageContents[j].Length);
                    offset += pageContents[j].Length;
                }
                using (MD5 md5 = MD5.Create())
                {
                    // MD5 reduces the joined content to 16 bytes, and Base64 turns those into a
                    // 24-character string.
                    buffer = md5.ComputeHash(buffer);
                }
                string hash = Convert.ToBase64String(buffer);
                // The hash goes into the document Info dictionary as a PDF string under the custom
                // key /EncCon.
                pdfDocument.Info.Elements.Add(new KeyValuePair<string, PdfItem>("/EncCon", new PdfString(hash)));
                // Each metadata key is removed before it is added again, so the Info dictionary
                // keeps one entry per key and the values written by the converter are replaced.
                pdfDocument.Info.Elements.Remove("/Creator");
                pdfDocument.Info.Elements.Add(new KeyValuePair<string, PdfItem>("/Creator", new PdfString("ARotor")));
                pdfDocument.Info.Elements.Remove("/Producer");
                pdfDocument.Info.Elements.Add(new KeyValuePair<string, PdfItem>("/Producer", new PdfString("Beltevex")));
                // Setting an owner password makes PDFsharp encrypt the file on save and apply the
                // permission flags below.
                PdfSecuritySettings securitySettings = pdfDocument.SecuritySettings;
                securitySettings.OwnerPassword = "owner";
                securitySettings.PermitAnnotations = false;
                securitySettings.PermitAssembleDocument = false;
                securitySettings.PermitExtractContent = true;
                securitySettings.PermitFormsFill = false;
                // PermitFullQualityPrint is assigned twice, and the later value, true, is the one
                // that gets saved.
                securitySettings.PermitFullQualityPrint = false;
                securitySettings.PermitModifyDocument = false;
                securitySettings.PermitPrint = true;
                securitySettings.PermitFullQualityPrint = true;
                // Saving over the same path writes the hashed, re-tagged and protected version of
                // the file.
                pdfDocument.Save(fileName);
            }
            memoryStream.Close();
            // Process.Start with a file path opens the file in the program the shell associates
            // with .pdf.
            System.Diagnostics.Process.Start(fileName);
        }
    }
}
