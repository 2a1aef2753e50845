/*
 * Slides panels between a start, centre and end position, and keeps at most one panel per group at
 * the centre. A static list, shared by every instance, holds the centred panels. Playing a panel
 * that is not centred sends its group's centred panel on to the end, then brings this panel in
 * from the start. Playing a centred panel sends it back to the start. When a tween finishes, the
 * panel is hidden if it stopped at or past its end position.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchTween : MonoBehaviour {
	[SerializeField]
	private	TweenPosition	_Tween;
	[SerializeField]
	private Vector3			_Startpos;
	[SerializeField]
	private Vector3			_CenterPos;
	[SerializeField]
	private Vector3			_EndPos;
	[SerializeField]
	private int				_Group;

	[SerializeField]
	private TweenPosEnum	_TweenEnum;

	public int Group {
		get {
			return _Group;
		}
	}

	public TweenPosEnum TweenEnum {
		get {
			return _TweenEnum;
		}
		set {
			_TweenEnum = value;
		}
	}

	private Transform		_Trans;
	
	[SerializeField]
	private	bool			_IsHorizontal = true;			//true == Horizontal  false == Vertical

	
	/// <summary>
	/// Static, so it is shared by every instance; an instance being destroyed leaves it.
	/// </summary>
	private static List	<SwitchTween>	_SwitchTween = new List <SwitchTween> ();
	
	/// <summary>
	/// PlayTween uses _Trans, so it must not run before Start.
	/// </summary>
	private void Start () {
		_Trans = transform;
		
		EventDelegate.Add (_Tween.onFinished, ColoseTween);
	}
	
	private void OnDestroy () {
		_SwitchTween.Remove (this);
	}

	/// <summary>
	/// Example: A is centred in group 1 and B in group 1 plays. A slides centre→end, is marked
	/// Right and is removed, while B slides start→centre, is marked Center and is added.
	/// </summary>
	public void PlayTween () {
		if (_TweenEnum == TweenPosEnum.Center) {
			_Tween.from = _CenterPos;
			_Tween.to = _Startpos;
			_Tween.ResetToBeginning ();
			_Tween.Play (true);
			
			_SwitchTween.Remove (this);
			
			_TweenEnum = TweenPosEnum.Left;

			return;
		}

		_Trans.gameObject.SetActive (true);
		
		var	tweenCount = _SwitchTween.Count;

		if (tweenCount > 0) {

			for (int tweenIndex = 0; tweenIndex < tweenCount; tweenIndex++) {
			
				if (_SwitchTween[tweenIndex].Group == _Group) {
					
					_SwitchTween[tweenIndex].RestTween ();
					_SwitchTween[tweenIndex].TweenEnum = TweenPosEnum.Right;
					
					_SwitchTween.RemoveAt (tweenIndex);
					// The loop stops right after RemoveAt, so the shifted indices are never read,
					// and only the first panel of the group is moved.
					break;
					
				}
			}
		}

		_Trans.localPosition = _Startpos;
		
		_Tween.from = _Startpos;
		_Tween.to = _CenterPos;
		_Tween.ResetToBeginning ();
		_Tween.Play (true);
		
		_TweenEnum = TweenPosEnum.Center;
		_SwitchTween.Add (this);
	}
	
	public void RestTween () {
		_Tween.transform.localPosition = _CenterPos;
		
		_Tween.from = _CenterPos;
		_Tween.to = _EndPos;
		_Tween.ResetToBeginning ();
		_Tween.Play (true);
	}
	
	private void ColoseTween () {
		if (_IsHorizontal) {
			// Only the chosen axis is compared; a panel that finishes short of _EndPos on that
			// axis stays active.
			if (_Trans.localPosition.x >= _EndPos.x) {
				_Trans.gameObject.SetActive (false);
			}
		}
		else {
			
			if (_Trans.localPosition.y >= _EndPos.y) {
				_Trans.gameObject.SetActive (false);
			}
		}
	}
}
