// Stand-in for NGUI's tweens: UITweener, TweenPosition, TweenScale, TweenAlpha.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	protected float mFactor;
	int mDirection = 1;
	bool mPlaying;
	float mWait;

	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		mWait = delay;
		mPlaying = true;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		OnUpdate(mFactor);
	}

	void Update()
	{
		if (!mPlaying) return;
		if (mWait > 0)
		{
			mWait -= Time.deltaTime;
			return;
		}
		mFactor = Mathf.Clamp01(mFactor + mDirection * Time.deltaTime / duration);
		OnUpdate(mFactor);
		if (mFactor != (mDirection > 0 ? 1f : 0f)) return;
		mPlaying = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 0f;
	public float to = 1f;

	public float value { get { return Mathf.Lerp(from, to, mFactor); } }

	protected override void OnUpdate(float factor)
	{
		float a = Mathf.Lerp(from, to, factor);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = a;
		else
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null) panel.alpha = a;
		}
	}
}

/// <summary>
/// Plays the tween on its target when its object is clicked, as set up in a prefab.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public bool forward = true;

	void OnClick()
	{
		tweenTarget.GetComponent<UITweener>().Play(forward);
	}
}
