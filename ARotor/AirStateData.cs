using System;

namespace ARotor
{
    /// <summary>
    /// State of moist air: temperature in °C, relative humidity in %, pressure in Pa and the
    /// standard volume flow in m³/h. Humidity ratio (kg/kg dry air), enthalpy (J/kg dry air) and
    /// mass flow (kg/h) follow from them.
    /// </summary>
    public class AirStateData
    {
        /// <summary>
        /// Standard air density, kg/m³.
        /// </summary>
        public const double StandardDensity = 1.1993592767723829;

        public double Temperature { get; set; }

        public double RelHumidity { get; set; }

        public double AtmPressure { get; set; }

        public double VolumeFlowrateStandard { get; set; }

        public double HumRatio => HumRatioOf(Temperature, RelHumidity, AtmPressure);

        public double Enthalpy => EnthalpyOf(Temperature, HumRatio);

        public double MassFlowrate => VolumeFlowrateStandard * StandardDensity;

        /// <summary>
        /// Sets the relative humidity that gives humidity ratio x at the present temperature.
        /// </summary>
        public void SetHumRatio(double x)
        {
            RelHumidity = 100 * x * AtmPressure / ((0.622 + x) * SaturationPressure(Temperature));
        }

        /// <summary>
        /// Magnus formula, over water from 0 °C and over ice below it, in Pa.
        /// </summary>
        public static double SaturationPressure(double t)
        {
            return t >= 0 ? 611.2 * Math.Exp(17.62 * t / (243.12 + t)) : 611.2 * Math.Exp(22.46 * t / (272.62 + t));
        }

        public static double HumRatioOf(double t, double relHumidity, double p)
        {
            double pv = 0.01 * relHumidity * SaturationPressure(t);
            return 0.622 * pv / (p - pv);
        }

        public static double EnthalpyOf(double t, double x)
        {
            return 1006 * t + x * (2501000 + 1860 * t);
        }

        public static double TemperatureOf(double h, double x)
        {
            return (h - 2501000 * x) / (1006 + 1860 * x);
        }
    }
}
