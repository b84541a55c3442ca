using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Scene 3, the battle.</summary>
		static void Battle()
		{
			MainCamera(new Vector3(0f, 0f, -10f));
		}
	}
}
