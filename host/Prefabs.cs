using UnityEngine;

namespace Host
{
	/// <summary>The placeholders that Resources.Load asks for: blank textures, sounds and prefabs.</summary>
	public static class Prefabs
	{
		public static void Register()
		{
			Resources.Register("DynamicTextures/title", new Texture("title"));
			Resources.Register("DynamicTextures/titleLo", new Texture("titleLo"));
		}
	}
}
