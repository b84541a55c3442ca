using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>The scenes that the code loads, built as the scripts find and wire their objects.</summary>
	public static partial class Scenes
	{
		public static bool Build(object level)
		{
			switch (level.ToString())
			{
				case "0": Splash(); return true;
				case "title": Title(); return true;
				case "2": Menu(); return true;
				case "3": Battle(); return true;
				case "4": Transfer(); return true;
				case "5": Congrats(); return true;
				default: return false;
			}
		}

		/// <summary>A scene object with the given components, placed at a position.</summary>
		public static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParentLocal(parent);
			go.transform.localPosition = position;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			return Obj(name, parent, Vector3.zero, typeof(T)).GetComponent<T>();
		}

		/// <summary>Gives every unset engine-typed public field of a component, and each unset element of
		/// its engine-typed arrays, a blank placeholder object named after the field.</summary>
		public static T Blanks<T>(T component) where T : Component
		{
			foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type type = f.FieldType;
				if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
				{
					Array a = (Array)f.GetValue(component);
					if (a == null) continue;
					for (int i = 0; i < a.Length; i++)
						if ((UnityEngine.Object)a.GetValue(i) == null)
							a.SetValue(Blank(type.GetElementType(), f.Name + i, component.transform), i);
				}
				else if (typeof(UnityEngine.Object).IsAssignableFrom(type) && type.Assembly == typeof(UnityEngine.Object).Assembly &&
					(UnityEngine.Object)f.GetValue(component) == null)
				{
					f.SetValue(component, Blank(type, f.Name, component.transform));
				}
			}
			return component;
		}

		/// <summary>A blank placeholder: no mesh, no texture, no sound.</summary>
		public static UnityEngine.Object Blank(Type type, string name, Transform parent)
		{
			if (type == typeof(GameObject)) return Obj(name, parent, Vector3.zero);
			if (type == typeof(Transform)) return Obj(name, parent, Vector3.zero).transform;
			if (type == typeof(Collider)) type = typeof(BoxCollider);
			if (typeof(Component).IsAssignableFrom(type)) return Obj(name, parent, Vector3.zero, type).GetComponent(type);
			UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(type);
			o.name = name;
			return o;
		}

		public static string DataPath(string file) { return Path.Combine(AppContext.BaseDirectory, "data", file); }

		static Camera MainCamera(Vector3 position, float size = 5f)
		{
			Camera cam = Add<Camera>("Main Camera");
			cam.transform.localPosition = position;
			cam.orthographicSize = size;
			return cam;
		}

		/// <summary>Scene 0: the splash, and the **DATABASE object that stays across loads.</summary>
		static void Splash()
		{
			Database db = Add<Database>("**DATABASE");
			JsonUtility.FromJsonOverwrite(File.ReadAllText(DataPath("database.json")), db);

			SplashScreen splash = Add<SplashScreen>("splash");
			splash.theCam = MainCamera(new Vector3(0f, 0f, -10f));
			splash.fader = Add<Renderer>("fader");
			splash.fader.material.color = new Color(0f, 0f, 0f, 1f);
		}

		/// <summary>The title: the logo, the music, the key that clears the saves, and the fade that loads the menu.</summary>
		static void Title()
		{
			MainCamera(new Vector3(0f, 0f, -10f));
			Add<titleinit>("title");
			Blanks(Add<TitleMusic>("music"));

			GameObject logo = Obj("logo", null, Vector3.zero, typeof(Renderer));
			logo.renderer.enabled = false;
			logo.AddComponent<DynamicTexture>().textureName = "title";

			FadeToMenu(3f);
		}

		/// <summary>A fade to black after idle seconds, which then loads the menu.</summary>
		static void FadeToMenu(float idle)
		{
			TitleAnimation fade = Fade("fader", null, true, idle);
			fade.loadSandbox = fade.enabled = true;
		}

		/// <summary>Scene 4: hands on to the level that the Database names.</summary>
		static void Transfer()
		{
			Add<SceneTransfer>("transfer");
		}
	}
}
