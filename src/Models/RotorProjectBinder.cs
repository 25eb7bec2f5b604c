using System;
using System.Linq;
using System.Runtime.Serialization;
using ZalmeVia.ViewModels;

namespace ZalmeVia.Models
{
	/// <summary>
	/// Lets a project file name only the types a saved project holds; a file that names any other
	/// type is refused before that type is built.
	/// </summary>
	public class RotorProjectBinder : SerializationBinder
	{
		private static readonly Type[] projectTypes =
		{
			typeof(RotorProjectSaver), typeof(UsageDataViewModel), typeof(RotorParametersViewModel), typeof(HousingViewModel), typeof(DiameterModel)
		};

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = projectTypes.FirstOrDefault(t => t.FullName == typeName);
			if (type == null)
			{
				throw new SerializationException("A project file may not hold " + typeName + ".");
			}
			return type;
		}
	}
}
