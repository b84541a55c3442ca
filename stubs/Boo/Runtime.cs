// Stand-in for the Boo and UnityScript script runtime (Boo.Lang, Boo.Lang.Runtime, UnityScript.Lang):
// the generator base classes that compiled coroutines derive from, string concatenation, and the
// UnityScript Array with its length helpers. Only the members that the game scripts call.
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	/// <summary>A compiled generator: enumerating it makes a fresh enumerator.</summary>
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>A generator's state machine: MoveNext dispatches on _state; Yield stores the next state and the value.</summary>
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected int _state;
		protected T _current;

		public T Current { get { return _current; } }
		object IEnumerator.Current { get { return _current; } }

		public abstract bool MoveNext();

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}

		public void Reset() { throw new System.NotSupportedException(); }
		public void Dispose() { }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
	}
}

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable untyped array.</summary>
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();

		public int length { get { return items.Count; } }

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Push(object value) { items.Add(value); }

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public static class Extensions
	{
		public static int get_length(System.Array a) { return a.Length; }
		public static int get_length(string s) { return s.Length; }
	}
}
