using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The stand-in's rules that the jobs rest on.</summary>
	public class EngineTests
	{
		[Fact]
		public void CoroutineWaitsRunInScaledTime()
		{
			using (Game game = new Game())
			{
				game.WaitForLevel("title", 10f);
				AudioSource music = ((TitleMusic)GameObject.Find("music").GetComponent("TitleMusic")).music;
				Time.timeScale = 0f;
				game.Run("wait 1");
				Assert.False(music.isPlaying);
				Time.timeScale = 0.5f;
				game.Run("wait 1.3");
				Assert.False(music.isPlaying);
				game.Run("wait 0.15");
				Assert.True(music.isPlaying);
			}
		}

		[Fact]
		public void DestroyedObjectsTurnNullAtTheEndOfTheFrame()
		{
			using (Game game = new Game())
			{
				GameObject splash = GameObject.Find("splash");
				Component script = splash.GetComponent("SplashScreen");
				Object.Destroy(splash);
				Assert.True(splash != null);
				game.Run("wait 0.02");
				Assert.True(splash == null);
				Assert.False(script);
				Assert.Null(GameObject.Find("splash"));
				Assert.NotNull(GameObject.Find("**DATABASE"));
			}
		}

		[Fact]
		public void RaycastHitsTheNearestBoxOnAMaskedLayer()
		{
			using (Game game = new Game())
			{
				GameObject near = Scenes.Obj("near", null, new Vector3(0f, 0f, -1f), typeof(BoxCollider));
				GameObject far = Scenes.Obj("far", null, new Vector3(0f, 0f, 1f), typeof(BoxCollider));
				near.layer = 8;
				far.layer = 9;
				Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
				RaycastHit hit;
				Assert.True(Physics.Raycast(ray, out hit, 100f, (1 << 8) | (1 << 9)));
				Assert.Equal("near", hit.transform.name);
				Assert.True(Physics.Raycast(ray, out hit, 100f, 1 << 9));
				Assert.Equal("far", hit.transform.name);
				Assert.False(Physics.Raycast(ray, out hit, 100f, 1 << 10));
				Assert.False(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(0f, 0f, 0f)), out hit, 100f, 1 << 8));
			}
		}
	}
}
