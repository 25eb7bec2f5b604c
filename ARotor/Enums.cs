using System;
using System.ComponentModel;
using System.Reflection;

namespace ARotor
{
    /// <summary>
    /// Unit of the flows the user enters. m3s is the mass flow, shown as kg/h.
    /// </summary>
    public enum FlowrateDimension
    {
        [Description("m³/h")] m3,
        [Description("kg/h")] m3s
    }

    /// <summary>
    /// AL is the condensation foil; AZM, AZ and AH are enthalpy (sorption) foils.
    /// </summary>
    public enum FoilType { AL, AZM, AZ, AH }

    public enum WaveType
    {
        [Description("L")] H2,
        [Description("M")] AL_M,
        [Description("XL")] AL_XL,
        [Description("UL")] AL_L,
        [Description("SL")] AL_SL,
        [Description("ML")] AZ_ML
    }

    public enum DriveType
    {
        [Description("SPT")] Inverter,
        [Description("SP")] Stepless,
        [Description("SZ")] DorlaniaRVariMax,
        [Description("VM")] Standard,
        [Description("ST")] Industrial,
        [Description("MM")] SoftStart
    }

    public enum HousingType { Horizontal, Vertical, A = Horizontal }

    public enum PurgeType { None, A, B, C, D, Po = None, BidirectionalPurge = A }

    public enum DrivePosition { Bottom, Top }

    public static class EnumExtensions
    {
        /// <summary>
        /// The member's [Description] text, else its name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// The member whose description or name is the given text; default(T) when none is.
        /// </summary>
        public static T GetValueFromDescription<T>(this string description)
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                DescriptionAttribute attribute = field.GetCustomAttribute<DescriptionAttribute>();
                if ((attribute != null && attribute.Description == description) || field.Name == description)
                {
                    return (T)field.GetValue(null);
                }
            }
            return default(T);
        }
    }
}
