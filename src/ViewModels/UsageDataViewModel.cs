/*
 * Holds the operating conditions entered for winter and summer: flow rates, temperatures, relative
 * humidities and pressures. The flow setters cascade: winter supply copies into winter extract
 * and, in summer mode, into summer supply, which in turn copies into summer extract. Every flow,
 * unit or mode change ends in PublishFlowratesChanged, which divides the four flows by the
 * standard density when the m3s description is selected and sends them together as one
 * FlowratesChanged message. An instance built with the parameterless constructor publishes
 * nothing.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using ZalmeVia.Events;
using ARotor;
using Caliburn.Micro;

namespace ZalmeVia.ViewModels
{
    [DataContract]
    [Export(typeof(UsageDataViewModel))]
    // ReSharper disable once InconsistentNaming
    public class UsageDataViewModel : PropertyChangedBase, IShell
    {
        /// <summary>
        /// Null when the parameterless constructor was used; PublishFlowratesChanged then returns
        /// without doing anything.
        /// </summary>
        private readonly IEventAggregator events;

        private double supplyFlowWinter;
        private double extractFlowWinter;
        private double supplyFlowSummer;
        private double extractFlowSummer;
        /// <summary>
        /// The choices are the descriptions of two FlowrateDimension values, and the selection is
        /// compared against them as strings.
        /// </summary>
        private List<string> flowrateDimension = new List<string>
        {
            ARotor.FlowrateDimension.m3.GetDescription(),
            ARotor.FlowrateDimension.m3s.GetDescription()
        };
        private string selectedFlowrateDimension = ARotor.FlowrateDimension.m3.GetDescription();
        private double outdoorTemperatureWinter;
        private double indoorTemperatureWinter;
        private double outdoorTemperatureSummer;
        private double indoorTemperatureSummer;
        private double outdoorRelHumWinter;
        private double indoorRelHumWinter;
        private double outdoorRelHumSummer;
        private double indoorRelHumSummer;
        private double atmPressure;
        /// <summary>
        /// Starts at the same 250 that SetDefault2211Pressure restores.
        /// </summary>
        private int dp2211 = 250;
        private bool summerMode;
        /// <summary>
        /// Set while SupplyFlowWinter copies its value to winter extract in summer mode; the summer
        /// setter chain then publishes once for the whole edit.
        /// </summary>
        private bool summerChainPublishes;

        [ImportingConstructor]
        public UsageDataViewModel(IEventAggregator events)
        {
            this.events = events;
            events.Subscribe(this);
        }

        /// <summary>
        /// Leaves events null, so the object holds data but never publishes flow changes.
        /// </summary>
        public UsageDataViewModel()
        {
        }

        public List<string> FlowrateDimension
        {
            get => flowrateDimension;
            set
            {
                flowrateDimension = value;
                NotifyOfPropertyChange(() => FlowrateDimension);
            }
        }

        /// <summary>
        /// Order fixes the serialization sequence of the unit and the four flows, unit first, so
        /// when the flow setters run on reading, the unit is already set.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string SelectedFlowrateDimension
        {
            get => selectedFlowrateDimension;
            set
            {
                selectedFlowrateDimension = value;
                NotifyOfPropertyChange(() => SelectedFlowrateDimension);
                PublishFlowratesChanged();
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public double SupplyFlowWinter
        {
            get => supplyFlowWinter;
            set
            {
                supplyFlowWinter = value;
                NotifyOfPropertyChange(() => SupplyFlowWinter);
                // Example in summer mode with 1000: winter supply and winter extract become 1000
                // without publishing, then summer supply and summer extract become 1000 and the
                // last setter publishes once. Outside summer mode the ExtractFlowWinter setter
                // publishes, and the summer flows keep their values.
                summerChainPublishes = SummerMode;
                ExtractFlowWinter = value;
                summerChainPublishes = false;
                if (SummerMode)
                {
                    SupplyFlowSummer = value;
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public double ExtractFlowWinter
        {
            get => extractFlowWinter;
            set
            {
                extractFlowWinter = value;
                NotifyOfPropertyChange(() => ExtractFlowWinter);
                // When SupplyFlowWinter sets this in summer mode, publication is left to the
                // summer setter chain it starts, so one edit does not publish twice.
                if (!summerChainPublishes)
                {
                    PublishFlowratesChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public double SupplyFlowSummer
        {
            get => supplyFlowSummer;
            set
            {
                supplyFlowSummer = value;
                NotifyOfPropertyChange(() => SupplyFlowSummer);
                // Summer supply always copies into summer extract, and that setter does the
                // publishing.
                ExtractFlowSummer = value;
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 4)]
        public double ExtractFlowSummer
        {
            get => extractFlowSummer;
            set
            {
                extractFlowSummer = value;
                NotifyOfPropertyChange(() => ExtractFlowSummer);
                // Also reached when summer extract is edited on its own, so it publishes for that
                // edit too.
                PublishFlowratesChanged();
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double OutdoorTemperatureWinter
        {
            get => outdoorTemperatureWinter;
            set
            {
                outdoorTemperatureWinter = value;
                NotifyOfPropertyChange(() => OutdoorTemperatureWinter);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double IndoorTemperatureWinter
        {
            get => indoorTemperatureWinter;
            set
            {
                indoorTemperatureWinter = value;
                NotifyOfPropertyChange(() => IndoorTemperatureWinter);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double OutdoorTemperatureSummer
        {
            get => outdoorTemperatureSummer;
            set
            {
                outdoorTemperatureSummer = value;
                NotifyOfPropertyChange(() => OutdoorTemperatureSummer);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double IndoorTemperatureSummer
        {
            get => indoorTemperatureSummer;
            set
            {
                indoorTemperatureSummer = value;
                NotifyOfPropertyChange(() => IndoorTemperatureSummer);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double OutdoorRelHumWinter
        {
            get => outdoorRelHumWinter;
            set
            {
                outdoorRelHumWinter = value;
                NotifyOfPropertyChange(() => OutdoorRelHumWinter);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double IndoorRelHumWinter
        {
            get => indoorRelHumWinter;
            set
            {
                indoorRelHumWinter = value;
                NotifyOfPropertyChange(() => IndoorRelHumWinter);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double OutdoorRelHumSummer
        {
            get => outdoorRelHumSummer;
            set
            {
                outdoorRelHumSummer = value;
                NotifyOfPropertyChange(() => OutdoorRelHumSummer);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double IndoorRelHumSummer
        {
            get => indoorRelHumSummer;
            set
            {
                indoorRelHumSummer = value;
                NotifyOfPropertyChange(() => IndoorRelHumSummer);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double AtmPressure
        {
            get => atmPressure;
            set
            {
                atmPressure = value;
                NotifyOfPropertyChange(() => AtmPressure);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public int Dp2211
        {
            get => dp2211;
            set
            {
                dp2211 = value;
                NotifyOfPropertyChange(() => Dp2211);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public bool SummerMode
        {
            get => summerMode;
            set
            {
                summerMode = value;
                NotifyOfPropertyChange(() => SummerMode);
                // Switching modes publishes the current flows but copies none of them; the
                // winter-to-summer copy happens only on later SupplyFlowWinter edits.
                PublishFlowratesChanged();
            }
        }

        public void SetDefaultAtmPressure()
        {
            // 101325 Pa is the standard atmosphere.
            AtmPressure = 101325;
        }

        public void SetDefault2211Pressure()
        {
            Dp2211 = 250;
        }

        /// <summary>
        /// Written only by PublishFlowratesChanged, so these hold the last published values and
        /// stay 0 while events is null.
        /// </summary>
        public double SupplyVolFlowWinter { get; private set; }

        public double ExtractVolFlowWinter { get; private set; }

        public double SupplyVolFlowSummer { get; private set; }

        public double ExtractVolFlowSummer { get; private set; }

        public void PublishFlowratesChanged()
        {
            // Returning here also skips the conversion, so the Vol properties are not updated
            // without an aggregator.
            if (events == null)
            {
                return;
            }

            // String equality with the description decides the branch. Any other selection,
            // including null, passes the flows through unchanged.
            if (SelectedFlowrateDimension == ARotor.FlowrateDimension.m3s.GetDescription())
            {
                // Mass flows in kg/h are divided by the standard air density, e.g. 1199.36 becomes
                // about 1000.
                SupplyVolFlowWinter = SupplyFlowWinter / AirStateData.StandardDensity;
                ExtractVolFlowWinter = ExtractFlowWinter / AirStateData.StandardDensity;
                SupplyVolFlowSummer = SupplyFlowSummer / AirStateData.StandardDensity;
                ExtractVolFlowSummer = ExtractFlowSummer / AirStateData.StandardDensity;
            }
            else
            {
                SupplyVolFlowWinter = SupplyFlowWinter;
                ExtractVolFlowWinter = ExtractFlowWinter;
                SupplyVolFlowSummer = SupplyFlowSummer;
                ExtractVolFlowSummer = ExtractFlowSummer;
            }

            // PublishOnUIThread delivers the message to subscribers on the UI thread; it carries
            // the converted values, not the raw entries.
            events.PublishOnUIThread(new FlowratesChanged
            {
                SummerMode = SummerMode,
                SupplyFlowWinter = SupplyVolFlowWinter,
                ExtractFlowWinter = ExtractVolFlowWinter,
                SupplyFlowSummer = SupplyVolFlowSummer,
                ExtractFlowSummer = ExtractVolFlowSummer
            });
        }
    }
}
