// Stand-in for NGUI's panels and layout: UIPanel, UIScrollView, UIDragScrollView, UIScrollBar, UIGrid, UITable, SpringPanel, SpringPosition.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;
	public float alpha = 1f;
	public Vector4 baseClipRegion;
	[SerializeField] Vector2 mClipOffset;

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	public float barSize = 1f;
	public float value;
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Unrestricted;
	public UIScrollBar verticalScrollBar;

	Vector3 mStartPos;
	Vector2 mStartOffset;

	public UIPanel panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p : gameObject.AddComponent<UIPanel>();
		}
	}

	void Awake()
	{
		mStartPos = transform.localPosition;
		mStartOffset = panel.clipOffset;
	}

	public void Press(bool pressed)
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		if (pressed && spring != null) spring.enabled = false;
	}

	/// <summary>
	/// Moves by the raw touch delta, without the momentum or bounds restriction of NGUI's
	/// UIScrollView.
	/// </summary>
	public void Drag()
	{
		if (!enabled) return;
		Vector2 d = UICamera.currentTouch.delta;
		if (movement == Movement.Horizontal) d.y = 0;
		else if (movement == Movement.Vertical) d.x = 0;
		MoveTo(transform.localPosition + new Vector3(d.x, d.y, 0), panel.clipOffset - d);
	}

	/// <summary>
	/// Returns to the position and clip offset saved in Awake, whereas NGUI places the content by
	/// its contentPivot.
	/// </summary>
	public void ResetPosition()
	{
		MoveTo(mStartPos, mStartOffset);
	}

	// The bar is updated before the offset so onClipMove handlers read the new scroll state.
	void MoveTo(Vector3 pos, Vector2 offset)
	{
		UIPanel p = panel;
		transform.localPosition = pos;
		if (verticalScrollBar != null)
		{
			Vector2 min, max;
			NGUITools.Bounds(transform, out min, out max);
			float view = p.baseClipRegion.w, content = max.y - min.y;
			if (content <= view)
			{
				verticalScrollBar.barSize = 1f;
				verticalScrollBar.value = 0f;
			}
			else
			{
				verticalScrollBar.barSize = view / content;
				float viewTop = p.baseClipRegion.y + offset.y + view / 2;
				verticalScrollBar.value = Mathf.Clamp01((max.y - viewTop) / (content - view));
			}
		}
		p.clipOffset = offset;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	/// <summary>
	/// Unlike NGUI, this does not check that scrollView is set or that this component is active,
	/// and it does not look for a scroll view in the parents.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		scrollView.Drag();
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	public void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;

	void LateUpdate()
	{
		if (repositionNow) Reposition();
	}

	// Each active child's widgets are placed in a cell padded on every side; rows run downward.
	public void Reposition()
	{
		repositionNow = false;
		float x = 0, y = 0, rowHeight = 0;
		int col = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			Vector2 min, max;
			if (!NGUITools.Bounds(t, out min, out max)) min = max = Vector2.zero;
			t.localPosition = new Vector3(x + padding.x - min.x, y - padding.y - max.y, t.localPosition.z);
			// Each cell moves x on by its own width, so columns need not line up, unlike NGUI's
			// UITable, which aligns them.
			x += max.x - min.x + padding.x * 2;
			rowHeight = Mathf.Max(rowHeight, max.y - min.y + padding.y * 2);
			if (++col >= Mathf.Max(1, columns))
			{
				col = 0;
				x = 0;
				y -= rowHeight;
				rowHeight = 0;
			}
		}
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 8f;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 before = transform.localPosition;
		bool done = NGUITools.Spring(transform, target, strength);
		Vector3 d = transform.localPosition - before;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset -= new Vector2(d.x, d.y);
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		if (!NGUITools.Spring(transform, target, strength)) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}
