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
			BattlePrefabs.Register();
			MapElements();
		}

		/// <summary>The map screen's stage icons (tappable on the menu's item layer) and the sticks that join them.</summary>
		static void MapElements()
		{
			foreach (string icon in new[] { "ArrowRight", "ArrowLeft", "Crown", "Checkbox", "Skullface", "Lock" })
			{
				GameObject go = Scenes.Obj(icon, null, Vector3.zero, typeof(Renderer), typeof(BoxCollider));
				go.layer = Scenes.ItemLayer;
				Resources.Register("MapElements/" + icon, go);
			}
			for (int i = 0; i < 4; i++)
				foreach (string stick in new[] { "darkStick", "lightStick" })
					Resources.Register("MapElements/" + stick + i, Scenes.Obj(stick + i, null, Vector3.zero, typeof(Renderer)));
		}
	}
}
