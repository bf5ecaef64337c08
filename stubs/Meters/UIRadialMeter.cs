// Stand-in for Meters (the maker's radial meter drawing library): the radial meter drawn on a UI canvas.
namespace Meters
{
	public class UIRadialMeter : RadialMeter
	{
	}
}
