/*
 * Plain data object carrying one integer rotor diameter; its constructor sets nothing.
 */
namespace ZalmeVia.Events
{
	public class DiameterChanged
	{
		public int RotorDiameter;

		#region constructors
		public DiameterChanged()
		{
		}
		#endregion
	}
}
