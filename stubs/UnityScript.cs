// Stand-in for UnityScript's runtime library, not the real one: only the Array members the game's scripts call.
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : List<object>
	{
		public Array(params object[] items) : base(items) { }

		// Setting a smaller length cuts the list.
		public int length { get => Count; set => RemoveRange(value, Count - value); }

		public void Push(object value) => Add(value);

		public object Pop()
		{
			object last = this[Count - 1];
			RemoveAt(Count - 1);
			return last;
		}
	}
}
