// Stand-in for DigitalRuby.RainMaker (the rain-effect asset): src only imports the namespace, so this holds one empty rain type for it to name.
using UnityEngine;

namespace DigitalRuby.RainMaker
{
	public class RainScript : MonoBehaviour
	{
	}
}
