using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using ARotor;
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
			typeof(RotorProjectSaver), typeof(UsageDataViewModel), typeof(RotorParametersViewModel), typeof(HousingViewModel), typeof(DiameterModel),
			// The types of the saved members, which a file may name as well.
			typeof(List<DiameterModel>), typeof(List<string>), typeof(string), typeof(HousingType), typeof(PurgeType), typeof(DrivePosition)
		};

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Assembly versions are ignored, also those of a generic type's arguments, so files from
			// earlier versions still load.
			Type type = projectTypes.FirstOrDefault(t => WithoutVersions(t.FullName) == WithoutVersions(typeName));
			if (type == null)
			{
				throw new SerializationException("A project file may not hold " + typeName + ".");
			}
			return type;
		}

		private static string WithoutVersions(string typeName)
		{
			return Regex.Replace(typeName, @", Version=[^,\]]*", "");
		}
	}
}
