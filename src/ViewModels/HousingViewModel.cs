/*
 * Holds the housing, purge, drive and casing settings of a rotor configuration for the UI to bind
 * to, and recomputes the values that depend on them whenever an input changes. Boolean switches
 * map onto enum properties: HousingVertical sets HousingType, HasPurge sets PurgeType and
 * DriveAtBottom sets DrivePosition, and each of these setters then rebuilds the schematic images.
 * A DiameterChanged message stores the rotor diameter and rebuilds both the allowed drive types
 * and the casing dimensions. Any change of the selected drive type, whether made in the UI or
 * forced when the list no longer contains it, refreshes the controller, motor and electrical input
 * texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;
using ZalmeVia.Events;
using ZalmeVia.Models;
using ARotor;
using Caliburn.Micro;

namespace ZalmeVia.ViewModels
{
    /// <summary>
    /// Only members marked DataMember are written by the data contract, so the images, driver texts
    /// and diameter are not. EmitDefaultValue = false omits a member whose value equals its type's
    /// default, such as false or 0.
    /// </summary>
    [DataContract]
    [Export(typeof(HousingViewModel))]
    // ReSharper disable once InconsistentNaming
    public class HousingViewModel : PropertyChangedBase, IShell, IHandle<DiameterChanged>
    {
        /// <summary>
        /// Diameter from the last DiameterChanged message. It stays 0 until one arrives, and the
        /// drive-type, dimension and driver-text rules all read it.
        /// </summary>
        private int _rotorDiameter;
        private readonly IEventAggregator events;
        /// <summary>
        /// Starts true. Its setter only stores the value and notifies; nothing else in this class
        /// reads it.
        /// </summary>
        private bool hasHousing = true;
        private HousingType housingType;
        private bool housingVertical;
        private PurgeType purgeType;
        private bool hasPurge;
        private DrivePosition drivePosition;
        private bool driveAtBottom = true;
        /// <summary>
        /// Initial selection is the Industrial description. CalculateRecommendedDriveTypes replaces
        /// it when the first list it builds does not contain it.
        /// </summary>
        private string selectedDriveType = ARotor.DriveType.Industrial.GetDescription();
        private List<string> driveType;
        /// <summary>
        /// ChangeImageSource assigns a fresh list on each call, so the setter's notification is
        /// what makes bindings show the new schematics.
        /// </summary>
        private List<Viewbox> inspSideImages;

        [ImportingConstructor]
        public HousingViewModel(IEventAggregator events)
        {
            this.events = events;
            // Subscribing routes DiameterChanged messages to Handle. ChangeImageSource runs once
            // so the images exist before any setting is touched.
            events.Subscribe(this);
            ChangeImageSource();
        }

        [DataMember(EmitDefaultValue = false)]
        // ReSharper disable once UnusedMember.Global
        public bool HasHousing
        {
            get => hasHousing;
            set
            {
                hasHousing = value;
                NotifyOfPropertyChange(() => HasHousing);
            }
        }

        /// <summary>
        /// Also set by HousingVertical and SelectedCasingIndex. Setting it directly does not
        /// rebuild the images; HousingVertical's setter does.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HousingType HousingType
        {
            get => housingType;
            set
            {
                housingType = value;
                NotifyOfPropertyChange(() => HousingType);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public bool HousingVertical
        {
            get => housingVertical;
            set
            {
                housingVertical = value;
                NotifyOfPropertyChange(() => HousingVertical);
                // The enum is set after the boolean's own notification, and the images are rebuilt
                // last so ChangeImageSource reads the new HousingType.
                if (housingVertical)
                {
                    HousingType = HousingType.Vertical;
                }
                else
                {
                    HousingType = HousingType.Horizontal;
                }

                ChangeImageSource();
            }
        }

        /// <summary>
        /// When this is None, ChangeImageSource picks the two-image set whatever the housing type.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public PurgeType PurgeType
        {
            get => purgeType;
            set
            {
                purgeType = value;
                NotifyOfPropertyChange(() => PurgeType);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public bool HasPurge
        {
            get => hasPurge;
            set
            {
                hasPurge = value;
                NotifyOfPropertyChange(() => HasPurge);
                // Turning purge on always selects BidirectionalPurge; other purge types come from
                // SelectedCasingIndex or a direct set. The images are rebuilt after PurgeType has
                // changed.
                if (HasPurge)
                {
                    PurgeType = PurgeType.BidirectionalPurge;
                }
                else
                {
                    PurgeType = PurgeType.None;
                }

                ChangeImageSource();
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public DrivePosition DrivePosition
        {
            get => drivePosition;
            set
            {
                drivePosition = value;
                // Drive types are recomputed before the notification, so listeners of
                // DrivePosition already see a list and selection that match the new position.
                CalculateRecommendedDriveTypes();
                NotifyOfPropertyChange(() => DrivePosition);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public bool DriveAtBottom
        {
            get => driveAtBottom;
            set
            {
                driveAtBottom = value;
                NotifyOfPropertyChange(() => DriveAtBottom);
                // Assigning DrivePosition runs its setter and so recomputes the drive types before
                // ChangeImageSource runs.
                if (driveAtBottom == true)
                {
                    DrivePosition = DrivePosition.Bottom;
                }
                else
                {
                    DrivePosition = DrivePosition.Top;
                }

                ChangeImageSource();
            }
        }

        /// <summary>
        /// Holds description strings, not enum values. CalculateRecommendedDriveTypes replaces the
        /// whole list whenever the diameter or drive position changes.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        // ReSharper disable once UnusedMember.Global
        public List<string> DriveType
        {
            get => driveType;
            set
            {
                driveType = value;
                NotifyOfPropertyChange(() => DriveType);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string SelectedDriveType
        {
            get => selectedDriveType;
            set
            {
                selectedDriveType = value;
                NotifyOfPropertyChange(() => SelectedDriveType);
                // Each change of selection, including the reset in CalculateRecommendedDriveTypes,
                // refreshes the driver texts from the new value and the current diameter.
                UpdateDriverInfo();
            }
        }

        public List<Viewbox> InspSideImages
        {
            get => inspSideImages;
            set
            {
                inspSideImages = value;
                NotifyOfPropertyChange(() => InspSideImages);
            }
        }

        /// <summary>
        /// Parses each schematic XAML resource from the application into a Viewbox. Without purge
        /// two images are shown; with purge four, taken from the horizontal set or the other set
        /// depending on HousingType. The cast throws if a resource's root element is not a Viewbox.
        /// </summary>
        private void ChangeImageSource()
        {
            var images = new List<Viewbox>();
            var path = new StringBuilder();
            // Each Uri is this folder prefix followed by a file name, resolved relative to the
            // application's resources.
            path.Append("/ZalmeVia;component/Resources/Schemos/");
            if (PurgeType == PurgeType.None)
            {
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "PN-A1.xaml", UriKind.Relative)).Stream)));
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "PN-E1.xaml", UriKind.Relative)).Stream)));
            }
            else if (HousingType == HousingType.Horizontal)
            {
                // Purge with a horizontal housing uses these four views; any other housing type
                // with purge falls through to the last branch.
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "A1.xaml", UriKind.Relative)).Stream)));
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "B1.xaml", UriKind.Relative)).Stream)));
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "C1.xaml", UriKind.Relative)).Stream)));
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "D1.xaml", UriKind.Relative)).Stream)));
            }
            else
            {
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "E1.xaml", UriKind.Relative)).Stream)));
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "F1.xaml", UriKind.Relative)).Stream)));
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "G1.xaml", UriKind.Relative)).Stream)));
                images.Add((Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri(path + "H1.xaml", UriKind.Relative)).Stream)));
            }

            InspSideImages = images;
        }

        private int selectedCasingIndex;

        [DataMember(EmitDefaultValue = false)]
        public int SelectedCasingIndex
        {
            get => selectedCasingIndex;
            set
            {
                selectedCasingIndex = value;
                NotifyOfPropertyChange(() => SelectedCasingIndex);
                // The index is cast straight to an enum, so it depends on the enums' numeric
                // values. Without purge, index 1 gives the HousingType whose value is 1. With
                // purge it is shifted by one, so index 0 gives the PurgeType whose value is 1.
                // Neither branch rebuilds the images.
                if (PurgeType == PurgeType.None)
                {
                    HousingType = (HousingType)SelectedCasingIndex;
                }
                else
                {
                    PurgeType = (PurgeType)(SelectedCasingIndex + 1);
                }
            }
        }

        public void Handle(DiameterChanged newDiameter)
        {
            // The diameter must be stored before both recalculations, because both read it.
            // Example: 1250 with the drive at the bottom leaves Standard and Industrial as drive
            // types and, without custom dimensions, gives 1350 by 1350 by 290.
            _rotorDiameter = newDiameter.RotorDiameter;
            CalculateRecommendedDriveTypes();
            CalculateRecommendedDimensions();
        }

        /// <summary>
        /// Builds the drive types allowed for the current diameter and drive position; ranges
        /// overlap, so several may apply. Example: diameter 800 at the bottom gives Stepless,
        /// DorlaniaRVariMax and Standard, not Inverter (above 610). At 3000 on top the list is empty
        /// and SelectedDriveType becomes null.
        /// </summary>
        private void CalculateRecommendedDriveTypes()
        {
            var newDriveTypesList = new List<string>();

            if (_rotorDiameter <= 610 && DrivePosition == DrivePosition.Bottom)
            {
                newDriveTypesList.Add(ARotor.DriveType.Inverter.GetDescription());
            }

            if (_rotorDiameter >= 500 && _rotorDiameter <= 1000)
            {
                newDriveTypesList.Add(ARotor.DriveType.Stepless.GetDescription());
                newDriveTypesList.Add(ARotor.DriveType.DorlaniaRVariMax.GetDescription());
            }

            if (_rotorDiameter >= 600 && _rotorDiameter <= 2599)
            {
                newDriveTypesList.Add(ARotor.DriveType.Standard.GetDescription());
            }

            // Industrial applies from 1000 to 1700 in any position, and above 1700 only at the
            // bottom, with no upper limit. For example, 3500 at the bottom gives Industrial alone,
            // and 3500 on top gives an empty list.
            if ((_rotorDiameter >= 1000 && _rotorDiameter <= 1700) || (_rotorDiameter > 1700 && DrivePosition == DrivePosition.Bottom))
            {
                newDriveTypesList.Add(ARotor.DriveType.Industrial.GetDescription());
            }

            if (_rotorDiameter >= 2600 && _rotorDiameter <= 3000 && DrivePosition == DrivePosition.Bottom)
            {
                newDriveTypesList.Add(ARotor.DriveType.SoftStart.GetDescription());
            }

            // If the old choice is no longer allowed, the selection falls back to the first entry,
            // or to null for an empty list. That assignment already calls UpdateDriverInfo, which
            // runs again below. The selection changes before DriveType is replaced and notifies.
            if (!newDriveTypesList.Contains(SelectedDriveType))
            {
                SelectedDriveType = newDriveTypesList.FirstOrDefault();
            }

            DriveType = newDriveTypesList;
            UpdateDriverInfo();
        }

        private bool customDimensions;

        [DataMember(EmitDefaultValue = false)]
        // ReSharper disable once UnusedMember.Global
        public bool CustomDimensions
        {
            get => customDimensions;
            set
            {
                customDimensions = value;
                NotifyOfPropertyChange(() => CustomDimensions);
                // Turning custom mode off resets all three dimensions to the recommended values.
                // Turning it on keeps the current values but raises each one to its minimum.
                CalculateRecommendedDimensions();
            }
        }

        private int casingWidth;

        [DataMember(EmitDefaultValue = false)]
        public int CasingWidth
        {
            get => casingWidth;
            set
            {
                // In custom mode the width cannot fall below diameter + 100: with diameter 800,
                // entering 850 stores 900. Outside custom mode any value is stored as given.
                if (CustomDimensions && value < _rotorDiameter + 100)
                {
                    value = _rotorDiameter + 100;
                }

                casingWidth = value;
                NotifyOfPropertyChange(() => CasingWidth);
            }
        }

        private int casingHeight;

        [DataMember(EmitDefaultValue = false)]
        public int CasingHeight
        {
            get => casingHeight;
            set
            {
                // Same floor as CasingWidth; for example, diameter 1200 raises an entered 1250 to
                // 1300.
                if (CustomDimensions && value < _rotorDiameter + 100)
                {
                    value = _rotorDiameter + 100;
                }

                casingHeight = value;
                NotifyOfPropertyChange(() => CasingHeight);
            }
        }

        private int casingDepth;

        [DataMember(EmitDefaultValue = false)]
        public int CasingDepth
        {
            get => casingDepth;
            set
            {
                // Custom minimum depth follows the diameter tier: below 1300 it is 290, from 1300
                // to 2199 it is 310, and from 2200 up it is 330. Example: diameter 1500 with 300
                // entered stores 310; with 320 entered no branch applies and 320 is kept.
                if (CustomDimensions && _rotorDiameter < 1300 && value < 290)
                {
                    value = 290;
                }
                else
                {
                    if (CustomDimensions && _rotorDiameter < 2200 && _rotorDiameter >= 1300 && value < 310)
                    {
                        value = 310;
                    }
                    else
                    {
                        if (CustomDimensions && _rotorDiameter >= 2200 && value < 330)
                        {
                            value = 330;
                        }
                    }
                }

                casingDepth = value;
                NotifyOfPropertyChange(() => CasingDepth);
            }
        }

        /// <summary>
        /// Uses the same tiers as the setters. In custom mode the user's values are kept but lifted
        /// to their minimums with Math.Max. Otherwise the width is diameter + 100, the height
        /// copies the width and the depth is the tier value; for example, diameter 2300 gives 2400,
        /// 2400 and 330.
        /// </summary>
        private void CalculateRecommendedDimensions()
        {
            if (CustomDimensions)
            {
                // Reassigning lifts values that were valid for a smaller diameter; for example, a
                // width of 900 becomes 1100 when the diameter grows to 1000.
                CasingWidth = Math.Max(CasingWidth, _rotorDiameter + 100);
                CasingHeight = Math.Max(CasingHeight, _rotorDiameter + 100);

                if (_rotorDiameter < 1300)
                {
                    CasingDepth = Math.Max(CasingDepth, 290);
                }
                else
                {
                    if (_rotorDiameter < 2200)
                    {
                        CasingDepth = Math.Max(CasingDepth, 310);
                    }
                    else
                    {
                        CasingDepth = Math.Max(CasingDepth, 330);
                    }
                }
            }
            else
            {
                CasingWidth = _rotorDiameter + 100;
                // Height is read back from the width setter; with custom mode off that setter
                // stores the value without clamping.
                CasingHeight = CasingWidth;

                if (_rotorDiameter < 1300)
                {
                    CasingDepth = 290;
                }
                else
                {
                    if (_rotorDiameter < 2200)
                    {
                        CasingDepth = 310;
                    }
                    else
                    {
                        CasingDepth = 330;
                    }
                }
            }
        }

        private string driverController;

        public string DriverController
        {
            get => driverController;
            set
            {
                driverController = value;
                NotifyOfPropertyChange(() => DriverController);
            }
        }

        private string driverMotor;

        public string DriverMotor
        {
            get => driverMotor;
            set
            {
                driverMotor = value;
                NotifyOfPropertyChange(() => DriverMotor);
            }
        }

        private string driverElectricalInput;

        public string DriverElectricalInput
        {
            get => driverElectricalInput;
            set
            {
                driverElectricalInput = value;
                NotifyOfPropertyChange(() => DriverElectricalInput);
            }
        }

        /// <summary>
        /// Maps the selected drive description to controller, motor and electrical input texts,
        /// several of them tiered by diameter. The case labels are compared as plain strings; a
        /// null or unmatched selection changes none of the three properties, so they keep their
        /// earlier texts.
        /// </summary>
        private void UpdateDriverInfo()
        {
            switch (SelectedDriveType)
            {
                // Four diameter tiers, with cut-offs at 1200, 1700 and 2600; for example, 1500
                // takes the second input text.
                case "ST":
                {
                    DriverController = "-";
                    DriverMotor = "AC";
                    if (_rotorDiameter < 1200)
                    {
                        DriverElectricalInput = "3P 230/400 V 0.78/0.45 A 90 W";
                    }
                    else
                    {
                        if (_rotorDiameter < 1700)
                        {
                            DriverElectricalInput = "3P 230/400 V 0.97/0.56 A 180 W";
                        }
                        else
                        {
                            if (_rotorDiameter < 2600)
                            {
                                DriverElectricalInput = "3P 230/400 V 1.82/1.05 A 370 W";
                            }
                            else
                            {
                                DriverElectricalInput = "3P 230/400 V 3.5/2 A 750 W";
                            }
                        }
                    }

                    break;
                }

                // Controller and input step up at 1200 and 2000, so a diameter of exactly 2000
                // already takes the third pair. The motor text is the same for every size.
                case "VM":
                {
                    DriverMotor = "stepper";
                    if (_rotorDiameter < 1200)
                    {
                        DriverController = "VariMax 25";
                        DriverElectricalInput = "1P 230 V 0.9 A 110 W";
                    }
                    else
                    {
                        if (_rotorDiameter < 2000)
                        {
                            DriverController = "VariMax 50";
                            DriverElectricalInput = "1P 230 V 1.9 A 240 W";
                        }
                        else
                        {
                            DriverController = "VariMax 100";
                            DriverElectricalInput = "1P 230 V 2.2 A 500 W";
                        }
                    }

                    break;
                }

                // Fixed texts, independent of diameter.
                case "MM":
                {
                    DriverController = "MicroMax 750";
                    DriverMotor = "AC";
                    DriverElectricalInput = "1P 230 V 5 A 1100 W";
                    break;
                }

                // Single cut-off at 700; a diameter of exactly 700 takes the second text.
                case "SP":
                {
                    DriverController = "-";
                    DriverMotor = "AC";
                    if (_rotorDiameter < 700)
                    {
                        DriverElectricalInput = "1P 230 V 0.25 A 25 W";
                    }
                    else
                    {
                        DriverElectricalInput = "1P 230 V 0.37 A 40 W";
                    }

                    break;
                }

                // Same 700 cut-off as the previous case, with its own input texts.
                case "SPT":
                {
                    DriverController = "-";
                    DriverMotor = "AC";
                    if (_rotorDiameter < 700)
                    {
                        DriverElectricalInput = "3P 230 V 0.28 A 25 W";
                    }
                    else
                    {
                        DriverElectricalInput = "3P 230 V 0.39 A 40 W";
                    }

                    break;
                }

                // Fixed texts, independent of diameter.
                case "SZ":
                {
                    DriverController = "DORLANIA R3";
                    DriverMotor = "stepper";
                    DriverElectricalInput = "1P 230 V 0.13 A 30 W";
                    break;
                }
            }
        }
    }
}
