// Stand-in for Meters (the maker's radial meter drawing library): the radial meter drawn in the world.
namespace Meters
{
	public class WorldRadialMeter : RadialMeter
	{
	}
}
