// Stand-in for UnityEngine (the Unity engine): Light, ReflectionProbe, RenderSettings, Graphics and Screen, holders of the values they are given (nothing is lit or drawn).
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float range { get; set; } = 10f;
	}

	public class ReflectionProbe : Behaviour
	{
		int _renders;
		// asks for the probe to be rendered; returns the render's id
		public int RenderProbe() => ++_renders;
	}

	public static class RenderSettings
	{
		static RenderSettings() { Simulation.onReset += Reset; Reset(); }
		static void Reset()
		{
			skybox = new Material(Shader.Find("Skybox/Procedural"));
		}

		public static Material skybox { get; set; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 96f;
	}
}
