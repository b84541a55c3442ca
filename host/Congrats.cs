using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Scene 5, the congrats: the party in a row under a camera that looks at them from the front, then a fade into the menu.</summary>
		static void Congrats()
		{
			MainCamera(new Vector3(0f, 1f, -10f));
			Add<Congrats>("congrats").playerScripts = new PartyMember[4];
			FadeToMenu(10f);
		}
	}
}
