/*
 * Bundles three view models into one data contract so a DataContractSerializer can write and read
 * them as a single object, in member order 1 to 3.
 */
using ZalmeVia.ViewModels;
using System.Runtime.Serialization;

namespace ZalmeVia.Models
{
	[DataContract]
	public class RotorProjectSaver
	{
		#region data members
		/// <summary>
		/// With EmitDefaultValue false, a member that is null is left out of the serialized output
		/// instead of being written as nil.
		/// </summary>
		[DataMember(EmitDefaultValue = false, Order = 1)]
		public UsageDataViewModel UsageDataViewModel;

		[DataMember(EmitDefaultValue = false, Order = 2)]
		public RotorParametersViewModel RotorParametersViewModel;

		[DataMember(EmitDefaultValue = false, Order = 3)]
		public HousingViewModel HousingViewModel;
		#endregion

		#region constructors
		/// <summary>
		/// Only stores the given references without checks. DataContractSerializer does not run
		/// this constructor when reading, and fills the members directly.
		/// </summary>
		public RotorProjectSaver(UsageDataViewModel usageDataViewModel, RotorParametersViewModel rotorParametersViewModel, HousingViewModel housingViewModel)
		{
			UsageDataViewModel = usageDataViewModel;
			RotorParametersViewModel = rotorParametersViewModel;
			HousingViewModel = housingViewModel;
		}
		#endregion
	}
}
