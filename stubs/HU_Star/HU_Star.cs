// Stand-in for HU_Star (the star-shader asset): HU_Star, holding the star's two colours (nothing is drawn).
using UnityEngine;

public class HU_Star : MonoBehaviour
{
	public Color _color = Color.white;
	public Color _color2 = Color.white;

	// The asset copies its shared material here so colour changes stay on this star; the stand-in holds no shared material.
	public void MakeUniqueRunTime()
	{
	}
}
