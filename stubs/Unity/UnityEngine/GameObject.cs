// Stands in for UnityEngine.GameObject: components, active state with its messages, Find, SendMessage, primitives.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal bool isAsset, _active = true;
		internal readonly List<Component> components = new List<Component>();
		readonly Transform _transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = true;
			_transform = (Transform)Attach(typeof(Transform));
			if (!asset)
				Enter();
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return _active; } }

		public bool activeInHierarchy
		{
			get { return _active && (_transform._parent is null || _transform._parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_active == value)
				return;
			_active = value;
			Refresh();
		}

		#region Components

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)InChildren(typeof(T));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			AllInChildren(found, includeInactive);
			return found.ToArray();
		}

		void AllInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components)
				if (c is T t)
					found.Add(t);
			foreach (Transform child in _transform.children)
				child.gameObject.AllInChildren(found, includeInactive);
		}

		Component InChildren(Type type)
		{
			if (!activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			for (int i = 0; c is null && i < _transform.children.Count; i++)
				c = _transform.children[i].gameObject.InChildren(type);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach(type);
			c.Sync();
			return c;
		}

		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		#endregion

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy)
				return;
			int args = value == null ? 0 : 1;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour))
					continue;
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, args) ?? Engine.FindMethod(c.GetType(), methodName, 1 - args);
				if (m != null)
					Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.scene)
				if (g.name == name && g.activeInHierarchy)
					return g;
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			return new GameObject(type.ToString(), typeof(MeshRenderer), typeof(BoxCollider));
		}

		#region Life cycle

		// Makes this subtree scene objects (built as assets so that nothing runs while they are wired).
		internal void Enter()
		{
			isAsset = false;
			Engine.scene.Add(this);
			foreach (Transform t in _transform.children)
				t.gameObject.Enter();
		}

		internal void Refresh()
		{
			if (isAsset || destroyed)
				return;
			foreach (Component c in components.ToArray())
				c.Sync();
			foreach (Transform t in _transform.children.ToArray())
				t.gameObject.Refresh();
		}

		internal void Collect(List<GameObject> all)
		{
			all.Add(this);
			foreach (Transform t in _transform.children)
				t.gameObject.Collect(all);
		}

		#endregion
	}
}
