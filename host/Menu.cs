using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Scene 2, the menu.</summary>
		static void Menu()
		{
			MainCamera(new Vector3(0f, 0f, -10f));
		}
	}
}
