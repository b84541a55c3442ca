// Stand-in for the Unity engine's built-in components and assets (Renderer, Material, Texture,
// TextMesh, AudioSource, AudioClip, BoxCollider, Camera, Animation, AnimationState). Rendering and
// sound are kept as state only: nothing is drawn or heard. Animation states advance with the loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public Texture() { }
		public Texture(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		internal Material Copy()
		{
			return new Material { name = name, color = color, mainTexture = mainTexture, mainTextureOffset = mainTextureOffset };
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared = new Material();
		Material own;

		/// <summary>The material that other renderers may share.</summary>
		public Material sharedMaterial
		{
			get { return own ?? shared; }
			set { shared = value; own = null; }
		}

		/// <summary>This renderer's own material: the first read copies the shared one, as in the engine.</summary>
		public Material material
		{
			get { if (own == null) own = shared.Copy(); return own; }
			set { own = value; }
		}

		internal override void CopyTo(Component copy, Cloner cloner)
		{
			Renderer r = (Renderer)copy;
			r.enabled = enabled;
			r.shared = shared;
			r.own = own != null ? own.Copy() : null;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";

		internal override void CopyTo(Component copy, Cloner cloner) { ((TextMesh)copy).text = text; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Unity's isPlaying turns false when the clip ends; here it stays true until Stop.
		/// </summary>
		public void Play() { isPlaying = true; time = 0f; }
		public void Stop() { isPlaying = false; }

		internal override void CopyTo(Component copy, Cloner cloner)
		{
			AudioSource a = (AudioSource)copy;
			a.enabled = enabled;
			a.clip = clip;
			a.volume = volume;
			a.pitch = pitch;
		}
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);

		internal override void CopyTo(Component copy, Cloner cloner)
		{
			((BoxCollider)copy).center = center;
			((BoxCollider)copy).size = size;
		}

		/// <summary>Distance along the ray to the box, in the box's own space; -1 on a miss.</summary>
		internal float Intersect(Ray ray, float maxDistance)
		{
			Transform t = transform;
			Quaternion inv = Quaternion.Inverse(t.rotation);
			Vector3 s = t.lossyScale;
			Vector3 o = inv * (ray.origin - t.position);
			Vector3 d = inv * ray.direction;
			// Starting tmin at zero makes a ray that begins inside the box hit it at distance 0,
			// whereas Unity's Physics.Raycast skips colliders that contain the ray's origin.
			float tmin = 0f, tmax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				float half = Math.Abs(size[i] * s[i]) / 2f;
				float lo = center[i] * s[i] - half, hi = center[i] * s[i] + half;
				if (Math.Abs(d[i]) < 1E-08f)
				{
					if (o[i] < lo || o[i] > hi) return -1f;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return -1f;
			}
			return tmin;
		}
	}

	/// <summary>An orthographic camera looking along its forward axis.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			// Takes the first live object with any Camera, ignoring tag and enabled state; Unity
			// returns the first enabled camera tagged MainCamera.
			get { return Engine.LiveObjects().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		Vector3 Right { get { return transform.rotation * Vector3.right; } }
		Vector3 Up { get { return transform.rotation * Vector3.up; } }
		Vector3 Forward { get { return transform.rotation * Vector3.forward; } }
		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float k = UnitsPerPixel;
			// Every camera is treated as orthographic here; a Unity camera is perspective unless
			// set otherwise.
			return transform.position + Right * ((p.x - Screen.width / 2f) * k) + Up * ((p.y - Screen.height / 2f) * k) + Forward * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 rel = p - transform.position;
			float k = UnitsPerPixel;
			return new Vector3(Vector3.Dot(rel, Right) / k + Screen.width / 2f, Vector3.Dot(rel, Up) / k + Screen.height / 2f, Vector3.Dot(rel, Forward));
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 onPlane = ScreenToWorldPoint(new Vector3(p.x, p.y, 0f));
			return new Ray(onPlane, Forward);
		}

		internal override void CopyTo(Component copy, Cloner cloner) { ((Camera)copy).orthographicSize = orthographicSize; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	/// <summary>One named clip of an object: a length, and a time that advances while it plays.</summary>
	public sealed class AnimationState : TrackedReference
	{
		public readonly string name;
		public float length;
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public bool enabled;

		public AnimationState(string name, float length) { this.name = name; this.length = length; }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}

		internal void Advance(float dt)
		{
			if (!enabled) return;
			time += dt * speed;
			// PingPong ends here as Once does, while Unity plays it back and forth.
			if (wrapMode == WrapMode.Loop && length > 0f)
			{
				while (time >= length) time -= length;
			}
			else if (wrapMode != WrapMode.ClampForever && time >= length)
			{
				// A clip that plays once stops at its end.
				time = length;
				enabled = false;
			}
		}

		internal AnimationState Copy()
		{
			return new AnimationState(name, length) { speed = speed, weight = weight, layer = layer, wrapMode = wrapMode, blendMode = blendMode };
		}
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string firstClip;

		/// <summary>Gives the object a clip (the host's stand-in for imported animation).</summary>
		public AnimationState AddClip(string name, float length)
		{
			AnimationState s = new AnimationState(name, length);
			states[name] = s;
			if (firstClip == null) firstClip = name;
			return s;
		}

		/// <summary>A clip the object lacks gives null, which tests false.</summary>
		public AnimationState this[string name]
		{
			get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; }
		}

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return firstClip != null && Play(firstClip); }

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState other in states.Values)
				if (other != s && other.layer == s.layer && other.blendMode == AnimationBlendMode.Blend && s.blendMode == AnimationBlendMode.Blend)
					StopState(other);
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// The fade length is ignored and the clip switches at once, unlike Unity, which blends
		/// over fadeLength.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }

		public void Stop() { foreach (AnimationState s in states.Values) StopState(s); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) StopState(s); }

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			s.weight = 0f;
		}

		internal void Advance(float dt) { foreach (AnimationState s in states.Values) s.Advance(dt); }

		internal override void CopyTo(Component copy, Cloner cloner)
		{
			Animation a = (Animation)copy;
			a.enabled = enabled;
			a.firstClip = firstClip;
			foreach (KeyValuePair<string, AnimationState> p in states) a.states[p.Key] = p.Value.Copy();
		}
	}
}
