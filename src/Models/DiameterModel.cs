/*
 * Two settable values per offered rotor diameter, with no logic.
 */
namespace ZalmeVia.Models
{
	public class DiameterModel
	{
		public int Diameter { get; set; }
		public bool IsInRange { get; set; }
	}
}
