using System;
using System.Collections.Generic;

namespace ARotor
{
    /// <summary>
    /// Sizes one wheel for one set of air states. The constructor computes everything: the
    /// supply leaving state (SupplyIndoorData), the exhaust leaving state (ExhaustOutdoorData),
    /// both sides' performance, and the wheel's and drive's data.
    /// </summary>
    public class Calculation
    {
        /// <summary>
        /// Rotor depth in mm.
        /// </summary>
        private const int Depth = 200;
        /// <summary>
        /// Laminar, fully developed flow in the corrugated channel: Nusselt number at constant wall
        /// temperature and the friction factor times the Reynolds number.
        /// </summary>
        private const double Nusselt = 2.47;
        private const double FrictionReynolds = 14.0;
        private const double AluminiumDensity = 2700;
        private const double AluminiumHeatCapacity = 900;
        private const double SteelDensity = 7850;
        /// <summary>
        /// Leakage through the radial seals, m³/h per metre of seal and per √Pa of dp2211.
        /// </summary>
        private const double SealLeakage = 1.5;

        /// <summary>
        /// Wave height and wave length in mm.
        /// </summary>
        private static readonly Dictionary<WaveType, double[]> Waves = new Dictionary<WaveType, double[]>
        {
            { WaveType.AL_SL, new[] { 1.4, 3.2 } },
            { WaveType.AL_M, new[] { 1.6, 3.6 } },
            { WaveType.AZ_ML, new[] { 1.75, 3.9 } },
            { WaveType.H2, new[] { 1.9, 4.2 } },
            { WaveType.AL_XL, new[] { 2.2, 5.0 } },
            { WaveType.AL_L, new[] { 2.5, 5.8 } }
        };

        /// <summary>
        /// Foil thickness in mm, coating included.
        /// </summary>
        private static readonly Dictionary<FoilType, double> Thicknesses = new Dictionary<FoilType, double>
        {
            { FoilType.AL, 0.07 }, { FoilType.AZM, 0.09 }, { FoilType.AZ, 0.08 }, { FoilType.AH, 0.08 }
        };

        /// <summary>
        /// Share of the temperature efficiency with which a sorption foil moves moisture. AL moves
        /// moisture only by condensation.
        /// </summary>
        private static readonly Dictionary<FoilType, double> SorptionShares = new Dictionary<FoilType, double>
        {
            { FoilType.AL, 0 }, { FoilType.AZM, 0.95 }, { FoilType.AZ, 0.85 }, { FoilType.AH, 0.6 }
        };

        private static readonly Dictionary<FoilType, string> Materials = new Dictionary<FoilType, string>
        {
            { FoilType.AL, "Aluminium" },
            { FoilType.AZM, "Aluminium, molecular sieve coated" },
            { FoilType.AZ, "Aluminium, zeolite coated" },
            { FoilType.AH, "Aluminium, hygroscopic" }
        };

        public AirStateData SupplyOutdoorData { get; }
        public AirStateData SupplyIndoorData { get; }
        public AirStateData ExhaustIndoorData { get; }
        public AirStateData ExhaustOutdoorData { get; }
        public OutputData SupplyOutputData { get; }
        public OutputData ExhaustOutputData { get; }
        public RotorOutputData RotorOutputData { get; }
        public HousingData HousingData { get; }
        public DriveInfo DriveInfo { get; }
        public WaveFoil WaveFoil { get; }

        /// <summary>
        /// supplyIndoor needs only its flow and pressure: its temperature and humidity are computed.
        /// The last argument has no use.
        /// </summary>
        public Calculation(AirStateData supplyOutdoor, AirStateData supplyIndoor, AirStateData exhaustIndoor, int rotorDiameter, WaveFoil waveFoil, HousingData housingData, int dp2211, PricePassword pricePassword, int unused)
        {
            SupplyOutdoorData = supplyOutdoor;
            SupplyIndoorData = supplyIndoor;
            ExhaustIndoorData = exhaustIndoor;
            HousingData = housingData;
            WaveFoil = waveFoil;
            supplyOutdoor.VolumeFlowrateStandard = supplyIndoor.VolumeFlowrateStandard;
            ExhaustOutdoorData = new AirStateData { AtmPressure = exhaustIndoor.AtmPressure, VolumeFlowrateStandard = exhaustIndoor.VolumeFlowrateStandard };
            FoilType foil = waveFoil.FoilType;

            // Channel geometry. Per wave length and layer, the corrugated foil and the flat foil
            // under it bound two channels of wave height h; the corrugation is taken as triangular.
            double[] wave = Waves[waveFoil.WaveType];
            double thickness = Thicknesses[foil];
            double corrugation = 2 * Math.Sqrt(wave[1] * wave[1] / 4 + wave[0] * wave[0]);
            double open = wave[0] * wave[1] - thickness * corrugation;
            double porosity = open / (wave[1] * (wave[0] + thickness));
            double hydraulicDiameter = 0.001 * 2 * open / (wave[1] + corrugation);
            double faceArea = FaceArea(rotorDiameter);
            double length = 0.001 * Depth;
            double surface = 4 * porosity / hydraulicDiameter * faceArea * length;
            double speed = foil == FoilType.AL ? 12 : 20;
            double matrixMass = 2 * faceArea * length * (1 - porosity) * AluminiumDensity;
            double matrixCapacity = matrixMass * AluminiumHeatCapacity * speed / 60;

            // Sensible heat: counter-flow ε-NTU with the matrix capacity correction.
            double tso = supplyOutdoor.Temperature, tei = exhaustIndoor.Temperature, p = supplyOutdoor.AtmPressure;
            double xso = supplyOutdoor.HumRatio, xei = exhaustIndoor.HumRatio;
            double hso = supplyOutdoor.Enthalpy, hei = exhaustIndoor.Enthalpy;
            double ms = supplyOutdoor.MassFlowrate / 3600, me = exhaustIndoor.MassFlowrate / 3600;
            double cs = ms * (1006 + 1860 * xso), ce = me * (1006 + 1860 * xei);
            double alpha = Nusselt * Conductivity(0.5 * (tso + tei)) / hydraulicDiameter;
            double supplyEfficiency = Effectiveness(alpha * surface / 2, cs, ce, matrixCapacity) * Math.Min(cs, ce) / cs;
            double heat = supplyEfficiency * cs * (tei - tso);
            double tsi = tso + heat / cs;

            // Moisture. AL takes up what the exhaust condenses when it leaves below its dew point,
            // and gives part of it back to the supply air.
            double xsi;
            if (foil == FoilType.AL)
            {
                double condensed = me * Math.Max(0, xei - AirStateData.HumRatioOf(tei - heat / ce, 100, p));
                xsi = xso + Math.Min(supplyEfficiency * condensed, ms * Math.Max(0, AirStateData.HumRatioOf(tsi, 100, p) - xso)) / ms;
            }
            else
            {
                xsi = xso + SorptionShares[foil] * supplyEfficiency * (xei - xso);
            }
            double hsi = AirStateData.EnthalpyOf(tsi, xsi);
            double supplyCondensation = HoldAtSaturation(supplyIndoor, hsi, xsi);

            // The exhaust leaves with what the supply did not take: mass and energy balance.
            double xeo = xei - ms * (xsi - xso) / me;
            double heo = hei - ms * (hsi - hso) / me;
            double exhaustCondensation = HoldAtSaturation(ExhaustOutdoorData, heo, xeo);

            SupplyOutputData = Side(supplyOutdoor, supplyIndoor, hso, hsi, supplyCondensation, exhaustIndoor, faceArea, porosity, hydraulicDiameter, length);
            ExhaustOutputData = Side(exhaustIndoor, ExhaustOutdoorData, hei, heo, exhaustCondensation, supplyOutdoor, faceArea, porosity, hydraulicDiameter, length);

            // EN 13053: dry, with balanced mass flows at the supply flow.
            double balanced = ms * 1006;
            double en13053 = 100 * Effectiveness(alpha * surface / 2, balanced, balanced, matrixCapacity);

            // Carry-over of the air in the turning matrix and leakage through the seals.
            double eatr = 0, oacf = 1;
            if (housingData.HasHousing)
            {
                double supplyFlow = supplyIndoor.VolumeFlowrateStandard;
                double carried = 2 * faceArea * length * porosity * speed * 60 / supplyFlow;
                double leak = SealLeakage * 2 * 0.001 * rotorDiameter * Math.Sqrt(Math.Abs(dp2211)) / supplyFlow;
                if (housingData.PurgeType == PurgeType.None)
                {
                    eatr += carried;
                }
                else
                {
                    oacf += carried;
                }
                if (dp2211 >= 0)
                {
                    eatr += leak;
                    oacf -= leak;
                }
                else
                {
                    oacf += leak;
                }
            }

            double hub = HubDiameter(rotorDiameter);
            double mass = matrixMass + Math.PI * hub * length * 0.005 * SteelDensity + Math.PI * 0.001 * rotorDiameter * length * 0.002 * SteelDensity;
            string nomenclature = foil + "-" + rotorDiameter + "-" + waveFoil.WaveType.GetDescription() + "-" + Depth;
            if (housingData.HasHousing)
            {
                double sheet = 2e-6 * (housingData.CasingWidth * housingData.CasingHeight + (housingData.CasingWidth + housingData.CasingHeight) * housingData.CasingDepth);
                mass += sheet * 0.0015 * SteelDensity;
                nomenclature += "-" + (housingData.HousingType == HousingType.Vertical ? "V" : "H") + (housingData.PurgeType == PurgeType.None ? "" : ((char)('A' + (int)housingData.PurgeType - 1)).ToString());
            }

            RotorOutputData = new RotorOutputData
            {
                Nomenclature = nomenclature,
                RotatingSpeed = speed,
                EN13053Efficiency = en13053,
                EN13053EfficiencyClass = en13053 >= 71 ? "H1" : en13053 >= 64 ? "H2" : en13053 >= 55 ? "H3" : en13053 >= 45 ? "H4" : en13053 >= 36 ? "H5" : "H6",
                dp2211 = dp2211,
                OACF = oacf,
                EATR = 100 * eatr,
                Diameter = rotorDiameter,
                InternalLength = Depth,
                BasicMaterial = Materials[foil],
                Mass = mass,
                WaveHeight = wave[0],
                WaveLength = wave[1],
                Thickness = thickness,
                // A price needs a valid price code. No price list ships with the program, so every
                // code is refused and the price stays 0.
                Price = 0
            };
            DriveInfo = Drive(housingData.DriveType, rotorDiameter);
        }

        /// <summary>
        /// Face area of one air stream in m²: half the face less the hub, by size band, as the
        /// diameter list computes it.
        /// </summary>
        public static double FaceArea(int diameter)
        {
            double effective = diameter < 800 ? diameter - 4 : diameter < 2200 ? diameter - 6 : diameter - 10;
            double hub = HubDiameter(diameter);
            return Math.PI / 8 * (Math.Pow(0.001 * effective, 2) - hub * hub);
        }

        private static double HubDiameter(int diameter)
        {
            return diameter < 600 ? 0.05 : diameter < 1200 ? 0.09 : diameter < 1700 ? 0.17 : 0.23;
        }

        /// <summary>
        /// Counter-flow ε-NTU for capacity rates c1 and c2 (W/K), corrected for the matrix capacity
        /// rate at the rotating speed.
        /// </summary>
        private static double Effectiveness(double ua, double c1, double c2, double matrixCapacity)
        {
            double cmin = Math.Min(c1, c2), ratio = cmin / Math.Max(c1, c2), ntu = ua / cmin;
            double counterFlow = Math.Abs(1 - ratio) < 1e-9
                ? ntu / (1 + ntu)
                : (1 - Math.Exp(-ntu * (1 - ratio))) / (1 - ratio * Math.Exp(-ntu * (1 - ratio)));
            return counterFlow * (1 - 1 / (9 * Math.Pow(matrixCapacity / cmin, 1.93)));
        }

        /// <summary>
        /// Gives the state enthalpy h and humidity ratio x. A state above saturation is held at
        /// saturation at the same enthalpy; the excess water (kg/kg) is returned.
        /// </summary>
        private static double HoldAtSaturation(AirStateData state, double h, double x)
        {
            double p = state.AtmPressure;
            double t = AirStateData.TemperatureOf(h, x);
            if (x <= AirStateData.HumRatioOf(t, 100, p))
            {
                state.Temperature = t;
                state.SetHumRatio(x);
                return 0;
            }
            double low = t, high = AirStateData.TemperatureOf(h, 0);
            for (int i = 0; i < 60; i++)
            {
                double mid = 0.5 * (low + high);
                if (AirStateData.EnthalpyOf(mid, AirStateData.HumRatioOf(mid, 100, p)) < h)
                    low = mid;
                else
                    high = mid;
            }
            state.Temperature = 0.5 * (low + high);
            state.RelHumidity = 100;
            return x - state.HumRatio;
        }

        /// <summary>
        /// One side's results, from its entering and leaving states; other is the other side's
        /// entering state.
        /// </summary>
        private static OutputData Side(AirStateData entering, AirStateData leaving, double hIn, double hOut, double condensation, AirStateData other, double faceArea, double porosity, double hydraulicDiameter, double length)
        {
            double massFlow = entering.MassFlowrate / 3600;
            double mean = 0.5 * (entering.Temperature + leaving.Temperature);
            double density = entering.AtmPressure / (287.05 * (mean + 273.15));
            double velocity = massFlow / density / faceArea;
            double channel = velocity / porosity;
            double viscosity = 1.716e-5 * Math.Pow((mean + 273.15) / 273.15, 0.7);
            double sensible = massFlow * (1006 + 1860 * entering.HumRatio) * Math.Abs(leaving.Temperature - entering.Temperature);
            double total = massFlow * Math.Abs(hOut - hIn);
            return new OutputData
            {
                TemperatureEfficiency = Percent(leaving.Temperature - entering.Temperature, other.Temperature - entering.Temperature),
                HumidityEfficiency = Percent(leaving.HumRatio - entering.HumRatio, other.HumRatio - entering.HumRatio),
                EnthalpyEfficiency = Percent(hOut - hIn, other.Enthalpy - hIn),
                PressureDrop = 2 * FrictionReynolds * viscosity * length * channel / (hydraulicDiameter * hydraulicDiameter)
                    + (0.5 + Math.Pow(1 - porosity, 2)) * density * channel * channel / 2,
                Velocity = velocity,
                TotalCapacity = total,
                SensibleCapacity = sensible,
                LatentCapacity = total - sensible,
                MoistureRecovery = Math.Abs(leaving.HumRatio - entering.HumRatio),
                Condensation = entering.MassFlowrate * condensation
            };
        }

        private static double Percent(double part, double whole)
        {
            return whole == 0 ? 0 : 100 * part / whole;
        }

        /// <summary>
        /// Thermal conductivity of air in W/(m·K) at t °C.
        /// </summary>
        private static double Conductivity(double t)
        {
            return 0.0241 + 7.6e-5 * t;
        }

        /// <summary>
        /// Input power by drive type and diameter band.
        /// </summary>
        private static DriveInfo Drive(DriveType driveType, int diameter)
        {
            double power;
            switch (driveType)
            {
                case DriveType.Industrial:
                    power = diameter < 1200 ? 90 : diameter < 1700 ? 180 : diameter < 2600 ? 370 : 750;
                    break;
                case DriveType.Standard:
                    power = diameter < 1200 ? 110 : diameter < 2000 ? 240 : 500;
                    break;
                case DriveType.SoftStart:
                    power = 1100;
                    break;
                case DriveType.DorlaniaRVariMax:
                    power = 30;
                    break;
                default:
                    power = diameter < 700 ? 25 : 40;
                    break;
            }
            // Drives with a separate controller box are protected for indoor use only.
            string protection = driveType == DriveType.Standard || driveType == DriveType.DorlaniaRVariMax || driveType == DriveType.SoftStart ? "IP20" : "IP54";
            return new DriveInfo { DriveType = driveType, Power = power, ProtectionClass = protection };
        }
    }
}
