// Stands in for UnityEngine.Object (null once destroyed, Instantiate, Destroy, FindObjectOfType) and the field attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : _name; }
			set { if (this is Component c) c.gameObject.name = value; else _name = value; }
		}

		static bool IsNull(Object o)
		{
			return o is null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		/// <summary>
		/// Equals and GetHashCode stay reference-based here, so a destroyed object is not
		/// Equals(null). Unity's Equals compares the way its == does and treats a destroyed object
		/// as equal to null.
		/// </summary>
		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Clone(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Clone(original, parent);
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj) && !Engine.doomed.Contains(obj))
				Engine.doomed.Add(obj);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Engine.Later(obj, t, () => Destroy(obj));
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject g in Engine.scene)
				if (g.activeInHierarchy && g.GetComponent(typeof(T)) is T c)
					return c;
			return null;
		}

		#region Cloning

		static T Clone<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform))
					foreach (var f in Engine.Serialized(from.GetType()))
						f.SetValue(pair.Value, Remap(f.GetValue(from), map));
			copy.name = source.name + "(Clone)";
			if (parent is null)
			{
				copy.transform.localPosition = source.transform.position;
				copy.transform.localRotation = source.transform.rotation;
			}
			copy.Enter();
			if (parent is null)
				copy.Refresh();
			else
				copy.transform.SetParent(parent, false);
			return (T)map[original];
		}

		static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
		{
			GameObject c = new GameObject(g.name, true);
			c._active = g._active;
			c.tag = g.tag;
			Transform s = g.transform, t = c.transform;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			map[g] = c;
			map[s] = t;
			foreach (Component k in g.components)
				if (!(k is Transform))
				{
					Component n = c.Attach(k.GetType());
					n._enabled = k._enabled;
					map[k] = n;
				}
			foreach (Transform child in s.children)
				Copy(child.gameObject, map).transform.SetParent(t, false);
			return c;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o)
				return map.TryGetValue(o, out Object c) ? c : o;
			if (v is Array a)
			{
				Array b = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++)
					b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList list && !(v is string))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
					n.Add(Remap(e, map));
				return n;
			}
			return v;
		}

		#endregion
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}
}
