/*
 * Plain data object carrying one price value; its constructor sets nothing.
 */
namespace ZalmeVia.Events
{
	public class PriceChanged
	{
		public double Price;

		#region constructors
		public PriceChanged()
		{
		}
		#endregion
	}
}
