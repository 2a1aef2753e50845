// Stands in for UnityEngine's Component, Behaviour, MonoBehaviour, Renderer, Material, Collider and Camera.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken, started, isOn, _enabled = true;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		// Awake once the object is active in hierarchy, then OnEnable/OnDisable as the enabled state changes.
		internal void Sync()
		{
			if (gameObject is null || gameObject.isAsset || destroyed)
				return;
			if (!awoken && gameObject.activeInHierarchy)
			{
				awoken = true;
				Engine.Send(this, "Awake");
			}
			bool on = awoken && _enabled && gameObject.activeInHierarchy && !destroyed;
			if (on != isOn)
			{
				isOn = on;
				Engine.Send(this, on ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				Sync();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.Later(this, time, delegate
			{
				MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
				if (m != null)
					Engine.Call(this, m, null);
			}, methodName);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => (object)i.target == this && i.name == methodName);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] Material _material;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public Material material
		{
			get { return _material ?? (_material = new Material()); }
			set { _material = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public void SetFloat(string name, float value) { _floats[name] = value; }
		public float GetFloat(string name) { _floats.TryGetValue(name, out float v); return v; }
		public void SetColor(string name, Color value) { _colors[name] = value; }
		public Color GetColor(string name) { _colors.TryGetValue(name, out Color v); return v; }
	}

	public class Collider : Component
	{
		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.scene)
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled)
						return c;
				return null;
			}
		}

		#region Projection (pixel rect = the whole screen)

		// Half extents of the view at distance 1 (perspective) or of the view box (orthographic).
		Vector2 Half()
		{
			float aspect = Screen.width / (float)Screen.height;
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector2(h * aspect, h);
		}

		// Screen pixels to the camera's local space at depth z.
		Vector3 Local(Vector3 screen, float z)
		{
			Vector2 half = Half();
			float k = orthographic ? 1 : z;
			return new Vector3((screen.x / Screen.width * 2 - 1) * half.x * k, (screen.y / Screen.height * 2 - 1) * half.y * k, z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector3 near = t.position + t.rotation * Local(position, nearClipPlane);
			return new Ray(near, orthographic ? t.forward : near - t.position);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * Local(position, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = Half();
			float k = orthographic ? 1 : l.z;
			return new Vector3((l.x / (half.x * k) + 1) / 2 * Screen.width, (l.y / (half.y * k) + 1) / 2 * Screen.height, l.z);
		}

		#endregion
	}
}
