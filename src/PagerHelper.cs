/*
 * Declares an empty PagerHelper class with only a parameterless constructor.
 */
namespace WebControls
{
	public class PagerHelper
	{
		public PagerHelper()
		{
		}
	}
}
