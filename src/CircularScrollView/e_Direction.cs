/*
 * Names the two layout axes, horizontal and vertical, as a plain two-value enum.
 */
namespace CircularScrollView
{
	public enum e_Direction
	{
		Horizontal,
		Vertical,
	}
}
