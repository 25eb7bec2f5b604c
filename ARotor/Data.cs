namespace ARotor
{
    public class WaveFoil
    {
        public FoilType FoilType { get; set; }
        public WaveType WaveType { get; set; }
    }

    /// <summary>
    /// Housing choices; casing sizes in mm.
    /// </summary>
    public class HousingData
    {
        public DrivePosition DrivePosition { get; set; }
        public bool HasHousing { get; set; }
        public HousingType HousingType { get; set; }
        public PurgeType PurgeType { get; set; }
        public DriveType DriveType { get; set; }
        public int CasingWidth { get; set; }
        public int CasingHeight { get; set; }
        public int CasingDepth { get; set; }
    }

    public class PricePassword
    {
        public string PriceCode { get; set; }
        public double PriceCoefficient { get; set; }
    }

    /// <summary>
    /// Results of one air side: efficiencies in %, pressure drop in Pa, face velocity in m/s,
    /// capacities in W, moisture recovery in kg/kg and condensation in kg/h.
    /// </summary>
    public class OutputData
    {
        public double TemperatureEfficiency { get; set; }
        public double HumidityEfficiency { get; set; }
        public double EnthalpyEfficiency { get; set; }
        public double PressureDrop { get; set; }
        public double Velocity { get; set; }
        public double TotalCapacity { get; set; }
        public double SensibleCapacity { get; set; }
        public double LatentCapacity { get; set; }
        public double MoistureRecovery { get; set; }
        public double Condensation { get; set; }
    }

    /// <summary>
    /// The wheel: speed in rpm, efficiencies and EATR in %, dp2211 in Pa, lengths in mm, mass in kg.
    /// </summary>
    public class RotorOutputData
    {
        public string Nomenclature { get; set; }
        public double RotatingSpeed { get; set; }
        public double EN13053Efficiency { get; set; }
        public string EN13053EfficiencyClass { get; set; }
        public double dp2211 { get; set; }
        public double OACF { get; set; }
        public double EATR { get; set; }
        public int Diameter { get; set; }
        public int InternalLength { get; set; }
        public string BasicMaterial { get; set; }
        public double Mass { get; set; }
        public double WaveHeight { get; set; }
        public double WaveLength { get; set; }
        public double Thickness { get; set; }
        public double Price { get; set; }
    }

    /// <summary>
    /// The drive: power in W and its IP protection class.
    /// </summary>
    public class DriveInfo
    {
        public DriveType DriveType { get; set; }
        public double Power { get; set; }
        public string ProtectionClass { get; set; }
    }
}
