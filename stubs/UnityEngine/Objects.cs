// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): the members that the game scripts call, doing their real work.
// Objects compare equal to null once destroyed, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component ? ((Component)this).gameObject.objectName : objectName; }
			set { if (this is Component) ((Component)this).gameObject.objectName = value; else objectName = value; }
		}

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys at the end of the frame, or after t seconds of scaled time.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		internal bool persistent;
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			inScene = true;
			Engine.Register(this);
			AddComponentInternal(typeof(Transform));
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string rootName = path.Substring(0, cut);
				foreach (GameObject go in Engine.LiveObjects())
				{
					if (go.transform.parent != null || go.name != rootName) continue;
					Transform found = go.transform.Find(path.Substring(cut + 1));
					if (found != null) return found.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.LiveObjects())
				if (go.name == name) return go;
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.destroyed) continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type) return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component AddComponent(string type) { return AddComponent(Engine.FindType(type)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = AddComponentInternal(type);
			if (inScene) Engine.Awaken(c);
			return c;
		}

		internal Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Animation animation { get { return owner.animation; } }
		public Renderer renderer { get { return owner.renderer; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }

		/// <summary>Copies this component's state into a fresh one on a clone; references are remapped by the cloner.</summary>
		internal virtual void CopyTo(Component copy, Cloner cloner)
		{
			// Only public instance fields are copied. Unity's Instantiate also copies private
			// fields marked SerializeField.
			for (Type t = GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					f.SetValue(copy, cloner.CopyValue(f.GetValue(this)));
				}
			}
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			// The setter only stores the flag. In Unity, toggling a MonoBehaviour also calls its
			// OnEnable or OnDisable.
			set { isEnabled = value; }
		}

		internal override void CopyTo(Component copy, Cloner cloner)
		{
			base.CopyTo(copy, cloner);
			((Behaviour)copy).isEnabled = isEnabled;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public static void print(object message) { Engine.Print(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public sealed class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 local = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 scale = new Vector3(1f, 1f, 1f);

		public Transform parent
		{
			get { return parentTransform; }
			// Only world position and rotation are kept. Unity's parent setter also keeps the
			// world scale as nearly as it can.
			set
			{
				// Keeps the world position, as the engine does.
				Vector3 world = position;
				Quaternion worldRot = rotation;
				SetParentLocal(value);
				position = world;
				rotation = worldRot;
			}
		}

		/// <summary>Sets the parent and keeps the local values (how a scene or prefab is laid out).</summary>
		public void SetParentLocal(Transform newParent)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		internal Vector3 lossyScale { get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); } }

		public Vector3 position
		{
			get
			{
				if (parentTransform == null) return local;
				return parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, local);
			}
			set
			{
				if (parentTransform == null) { local = value; return; }
				Vector3 rel = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				Vector3 s = parentTransform.lossyScale;
				local = new Vector3(s.x != 0 ? rel.x / s.x : 0f, s.y != 0 ? rel.y / s.y : 0f, s.z != 0 ? rel.z / s.z : 0f);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>Moves in the object's own space.</summary>
		public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		internal override void CopyTo(Component copy, Cloner cloner)
		{
			Transform t = (Transform)copy;
			t.local = local;
			t.localRot = localRot;
			t.scale = scale;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal bool done;
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference r) { return !ReferenceEquals(r, null); }
	}

	/// <summary>Copies an object tree with its components, remapping the references inside the copy.</summary>
	internal sealed class Cloner
	{
		readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				Object plain = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				plain.destroyed = false;
				return plain;
			}
			Cloner cloner = new Cloner();
			GameObject copy = cloner.CopyTree(go, null);
			copy.name = go.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (KeyValuePair<object, object> pair in cloner.map)
				if (pair.Key is Component) ((Component)pair.Key).CopyTo((Component)pair.Value, cloner);
			Engine.AwakenTree(copy);
			return (Object)cloner.map[original];
		}

		GameObject CopyTree(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				map[c] = copy.AddComponentInternal(c.GetType());
			}
			copy.transform.SetParentLocal(parent);
			foreach (Transform child in source.transform.children.ToList())
				if (!child.destroyed) CopyTree(child.gameObject, copy.transform);
			return copy;
		}

		internal object CopyValue(object value)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Object || value is string || value.GetType().IsValueType) return value;
			if (value is System.Array)
			{
				System.Array a = (System.Array)((System.Array)value).Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i)), i);
				return a;
			}
			Type type = value.GetType();
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.GetConstructor(Type.EmptyTypes) == null) return value;
			object clone = Activator.CreateInstance(type);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (!f.IsInitOnly) f.SetValue(clone, CopyValue(f.GetValue(value)));
			return clone;
		}
	}
}
