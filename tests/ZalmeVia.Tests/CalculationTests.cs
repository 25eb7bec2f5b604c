/*
 * Tests for the rotor calculation in ARotor against one winter case: outdoor air at -15 °C and 95
 * %, extract air at 20 °C. The Run helper varies only foil, indoor humidity, diameter, purge,
 * price code and flows, and each test reads the supply, exhaust and rotor output data of the
 * Calculation it builds.
 */
using System;
using System.Linq;
using ARotor;
using Xunit;

namespace ZalmeVia.Tests
{
    public class CalculationTests
    {
        /// <summary>
        /// Supply air gets only a flow and pressure, so its state comes from the calculation; the
        /// casing is 100 larger than the diameter each way.
        /// </summary>
        private static Calculation Run(FoilType foil, double indoorRelHum = 40, int diameter = 1000, PurgeType purge = PurgeType.None, string priceCode = "", double supplyFlow = 1500, double extractFlow = 1500)
        {
            return new Calculation(
                new AirStateData { Temperature = -15, RelHumidity = 95, AtmPressure = 101325 },
                new AirStateData { VolumeFlowrateStandard = supplyFlow, AtmPressure = 101325 },
                new AirStateData { Temperature = 20, RelHumidity = indoorRelHum, VolumeFlowrateStandard = extractFlow, AtmPressure = 101325 },
                diameter,
                new WaveFoil { FoilType = foil, WaveType = WaveType.H2 },
                new HousingData { HasHousing = true, PurgeType = purge, DriveType = DriveType.Standard, CasingWidth = diameter + 100, CasingHeight = diameter + 100, CasingDepth = 290 },
                250,
                new PricePassword { PriceCode = priceCode, PriceCoefficient = 1 },
                0);
        }

        [Fact]
        public void Psychrometrics_of_20C_and_50_percent()
        {
            var air = new AirStateData { Temperature = 20, RelHumidity = 50, AtmPressure = 101325, VolumeFlowrateStandard = 1000 };
            // These ranges bracket about 7.26 g/kg and 38.5 kJ/kg, so HumRatio is in kg/kg and
            // Enthalpy in J/kg.
            Assert.InRange(air.HumRatio * 1000, 7.21, 7.31);
            Assert.InRange(air.Enthalpy / 1000, 38.3, 38.7);
            // The expected value is 1000 times a density of 1.19936.
            Assert.Equal(1199.36, air.MassFlowrate, 2);
        }

        [Theory]
        [InlineData(FoilType.AL, 1500, 1500)]
        [InlineData(FoilType.AZM, 1500, 1000)]
        [InlineData(FoilType.AH, 1000, 1500)]
        public void The_supply_gains_what_the_exhaust_loses(FoilType foil, double supplyFlow, double extractFlow)
        {
            Calculation c = Run(foil, supplyFlow: supplyFlow, extractFlow: extractFlow);
            // Heat gained by the supply and lost by the exhaust, each its mass flow times its
            // enthalpy change; they must match to six decimals even with unequal flows.
            double gained = c.SupplyIndoorData.MassFlowrate * (c.SupplyIndoorData.Enthalpy - c.SupplyOutdoorData.Enthalpy);
            double lost = c.ExhaustIndoorData.MassFlowrate * (c.ExhaustIndoorData.Enthalpy - c.ExhaustOutdoorData.Enthalpy);
            Assert.True(gained > 0);
            Assert.Equal(gained, lost, 6);
            // Dividing the hourly figure by 3600 gives the per-second TotalCapacity.
            Assert.Equal(gained / 3600, c.SupplyOutputData.TotalCapacity, 6);
            Assert.Equal(c.SupplyIndoorData.VolumeFlowrateStandard, c.SupplyOutdoorData.VolumeFlowrateStandard);
            Assert.Equal(extractFlow, c.ExhaustOutdoorData.VolumeFlowrateStandard);
            // The leaving exhaust may saturate but not go past it; the margin allows for rounding.
            Assert.True(c.ExhaustOutdoorData.RelHumidity <= 100.0001);
        }

        [Fact]
        public void Condensation_foil_moves_moisture_only_by_condensing_while_a_sorption_foil_always_does()
        {
            Calculation humid = Run(FoilType.AL, indoorRelHum: 40);
            // At 40 % the exhaust condenses on the cold foil, so moisture reaches the supply and
            // the leaving exhaust is saturated.
            Assert.True(humid.ExhaustOutputData.Condensation > 0);
            Assert.True(humid.SupplyOutputData.HumidityEfficiency > 0);
            Assert.Equal(100, humid.ExhaustOutdoorData.RelHumidity, 6);

            Calculation dry = Run(FoilType.AL, indoorRelHum: 10);
            // At 10 % nothing condenses, so the supply humidity ratio is unchanged.
            Assert.Equal(0, dry.ExhaustOutputData.Condensation);
            Assert.Equal(0, dry.SupplyOutputData.HumidityEfficiency, 9);
            Assert.Equal(dry.SupplyOutdoorData.HumRatio, dry.SupplyIndoorData.HumRatio, 9);

            Calculation sorption = Run(FoilType.AH, indoorRelHum: 10);
            // A sorption foil moves moisture even then.
            Assert.True(sorption.SupplyOutputData.HumidityEfficiency > 0);
            Assert.True(sorption.SupplyOutputData.LatentCapacity > 0);
        }

        [Fact]
        public void A_larger_diameter_lowers_velocity_and_pressure_drop_and_raises_efficiency()
        {
            Calculation small = Run(FoilType.AL, diameter: 800);
            Calculation large = Run(FoilType.AL, diameter: 1200);
            // A wider face slows the same flow, so pressure drop falls and both efficiency
            // measures rise.
            Assert.True(large.SupplyOutputData.Velocity < small.SupplyOutputData.Velocity);
            Assert.True(large.ExhaustOutputData.PressureDrop < small.ExhaustOutputData.PressureDrop);
            Assert.True(large.SupplyOutputData.TemperatureEfficiency > small.SupplyOutputData.TemperatureEfficiency);
            Assert.True(large.RotorOutputData.EN13053Efficiency > small.RotorOutputData.EN13053Efficiency);
            // The face velocity is the flow at the cold stream's density over the face the diameter list uses.
            Assert.InRange(small.SupplyOutputData.Velocity * Calculation.FaceArea(800) / (1500 / 3600.0), 0.9, 0.95);
        }

        [Fact]
        public void A_purge_lowers_the_exhaust_air_transfer_and_no_housing_has_none()
        {
            Calculation withoutPurge = Run(FoilType.AL);
            Calculation withPurge = Run(FoilType.AL, purge: PurgeType.A);
            // Purge A lowers EATR, raises OACF and adds an A after the housing letter H in the
            // nomenclature.
            Assert.True(withPurge.RotorOutputData.EATR < withoutPurge.RotorOutputData.EATR);
            Assert.True(withPurge.RotorOutputData.OACF > withoutPurge.RotorOutputData.OACF);
            Assert.EndsWith("-H", withoutPurge.RotorOutputData.Nomenclature);
            Assert.EndsWith("-HA", withPurge.RotorOutputData.Nomenclature);

            var noHousing = new Calculation(
                new AirStateData { Temperature = -15, RelHumidity = 95, AtmPressure = 101325 },
                new AirStateData { VolumeFlowrateStandard = 1500, AtmPressure = 101325 },
                new AirStateData { Temperature = 20, RelHumidity = 40, VolumeFlowrateStandard = 1500, AtmPressure = 101325 },
                1000, new WaveFoil(), new HousingData(), 250, new PricePassword(), 0);
            // Default HousingData, WaveFoil and PricePassword give a rotor without housing: EATR
            // 0, OACF 1 and less mass.
            Assert.Equal(0, noHousing.RotorOutputData.EATR);
            Assert.Equal(1, noHousing.RotorOutputData.OACF);
            Assert.True(noHousing.RotorOutputData.Mass < withoutPurge.RotorOutputData.Mass);
        }

        [Fact]
        public void The_efficiency_class_follows_the_efficiency()
        {
            var classes = new[] { 400, 500, 600, 800, 1000 }.Select(d => Run(FoilType.AL, diameter: d, supplyFlow: 3000, extractFlow: 3000).RotorOutputData).ToList();
            foreach (RotorOutputData rotor in classes)
            {
                double e = rotor.EN13053Efficiency;
                // Thresholds 71, 64, 55, 45 and 36 split H1 to H6; an efficiency of 60, for
                // example, is H3.
                string expected = e >= 71 ? "H1" : e >= 64 ? "H2" : e >= 55 ? "H3" : e >= 45 ? "H4" : e >= 36 ? "H5" : "H6";
                Assert.Equal(expected, rotor.EN13053EfficiencyClass);
            }
            // At least three classes must occur, so the thresholds are actually crossed.
            Assert.True(classes.Select(r => r.EN13053EfficiencyClass).Distinct().Count() >= 3);
        }

        [Fact]
        public void A_price_code_is_refused()
        {
            // The refused code leaves Price at 0 instead of failing the calculation.
            Assert.Equal(0, Run(FoilType.AZ, priceCode: "0000").RotorOutputData.Price);
        }

        [Fact]
        public void Descriptions_round_trip_and_an_unknown_one_gives_the_default()
        {
            foreach (Type type in new[] { typeof(FlowrateDimension), typeof(FoilType), typeof(WaveType), typeof(DriveType), typeof(DrivePosition) })
            {
                foreach (Enum value in Enum.GetValues(type))
                {
                    // The enum type is known only at run time, so the generic method is closed
                    // over it by reflection.
                    Enum back = (Enum)typeof(EnumExtensions).GetMethod("GetValueFromDescription").MakeGenericMethod(type).Invoke(null, new object[] { value.GetDescription() });
                    Assert.Equal(value, back);
                }
            }
            // Descriptions need not match names: m3s reads kg/h, UL maps to AL_L and ST to
            // Industrial.
            Assert.Equal("kg/h", FlowrateDimension.m3s.GetDescription());
            Assert.Equal("AZM", FoilType.AZM.GetDescription());
            Assert.Equal(WaveType.AL_L, "UL".GetValueFromDescription<WaveType>());
            Assert.Equal(DriveType.Industrial, "ST".GetValueFromDescription<DriveType>());
            // Unknown or null descriptions give the default value instead of throwing.
            Assert.Equal(default(WaveType), "nothing".GetValueFromDescription<WaveType>());
            Assert.Equal(default(DriveType), ((string)null).GetValueFromDescription<DriveType>());
        }
    }
}
