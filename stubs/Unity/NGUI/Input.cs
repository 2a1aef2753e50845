// Stand-in for NGUI's input and events: UIInput, UIToggle, UISlider, UIEventListener, EventDelegate, UICamera, NGUITools.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (Equals(d.mCallback, callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

/// <summary>
/// Only onClick is relayed here; NGUI's UIEventListener also has onPress, onDrag and more.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public string defaultText = "";
	public bool isSelected;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (value == mValue) return;
			mValue = value;
			if (label != null) label.text = value == "" ? defaultText : value;
			// Unlike NGUI, UIInput.current is not set to this input while onChange runs.
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>
	/// This is a plain field here, so changing it fires no onChange and ignores toggle groups,
	/// unlike NGUI's UIToggle.value.
	/// </summary>
	public bool value;

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue;

	public float value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (value == mValue) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 delta;
	}

	static Camera mCamera;

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>
	/// NGUI sets this while it handles an event; this stub instead finds a Camera on an object
	/// named Camera when none is set.
	/// </summary>
	public static Camera currentCamera
	{
		get
		{
			if (mCamera == null)
			{
				GameObject go = GameObject.Find("Camera");
				mCamera = go != null ? go.GetComponent<Camera>() : null;
			}
			return mCamera;
		}
		set { mCamera = value; }
	}
}

public static class NGUITools
{
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// Extent of the active widgets under root (root included), centred on their positions, in root's space.
	internal static bool Bounds(Transform root, out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		Extent(root, root, ref min, ref max);
		return max.y >= min.y;
	}

	static void Extent(Transform t, Transform space, ref Vector2 min, ref Vector2 max)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector3 p = space.InverseTransformPoint(t.position);
			min = new Vector2(Mathf.Min(min.x, p.x - w.width / 2f), Mathf.Min(min.y, p.y - w.height / 2f));
			max = new Vector2(Mathf.Max(max.x, p.x + w.width / 2f), Mathf.Max(max.y, p.y + w.height / 2f));
		}
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) Extent(t.GetChild(i), space, ref min, ref max);
	}

	// Frame-rate independent exponential approach of localPosition; true (and snapped) on arrival.
	internal static bool Spring(Transform t, Vector3 target, float strength)
	{
		Vector3 pos = Vector3.Lerp(t.localPosition, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		bool done = (pos - target).magnitude < 0.1f;
		t.localPosition = done ? target : pos;
		return done;
	}
}
