// Replacement for the UnityScript runtime (UnityScript.Lang), written from its callers in src/: the
// growable Array and the late-bound call that starts a script's coroutine.
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		// Setting an index past the end grows the array.
		public override object this[int index]
		{
			get => base[index];
			set
			{
				while (Count <= index)
				{
					Add(null);
				}
				base[index] = value;
			}
		}

		public int length => Count;

		public Array Concat(ICollection items, params object[] more)
		{
			var result = new Array();
			result.AddRange(this);
			result.AddRange(items);
			result.AddRange(more);
			return result;
		}

		public object pop()
		{
			object last = this[Count - 1];
			RemoveAt(Count - 1);
			return last;
		}
	}

	public static class UnityRuntimeServices
	{
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			object result = RuntimeServices.Invoke(target, name, args);
			return result is IEnumerator routine && target is MonoBehaviour script ? script.StartCoroutine(routine) : result;
		}

		public static IEnumerator GetEnumerator(object collection) => ((IEnumerable)collection).GetEnumerator();
	}
}
