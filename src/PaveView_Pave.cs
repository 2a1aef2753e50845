using UnityEngine;

/// <summary>
/// The paving layout panel of the pave view: its layout list (PaveView_PaveAll) folds open from the
/// layout button, and on desktop the panel slides out in full screen.
/// </summary>
public class PaveView_Pave : MonoBehaviour
{
	public static PaveView_Pave Instance;
	[SerializeField] private GameObject _group;//布局面板
	[SerializeField] private GameObject _typeBtn;//展开类型列表
	[SerializeField] private GameObject _typeList;//类型列表
	[SerializeField] private TweenPosition _tween;//面板移入屏幕

	private void Awake ()
	{
		Instance = this;
	}

	private void OnDestroy ()
	{
		Instance = null;
	}

	private void Start ()
	{
		UIEventListener.Get (_typeBtn).onClick += delegate {
			_typeList.SetActive (!_typeList.activeSelf);
		};
	}

	public void OpenFullScreen ()
	{
		_tween.Play (false);
	}

	public void CloseFullScreen ()
	{
		_tween.Play (true);
	}

	public void ClosePaveType ()
	{
		_typeList.SetActive (false);
	}

	/// <summary>
	/// A product without layouts hides the panel.
	/// </summary>
	public void ClosePaveGroup ()
	{
		ClosePaveType ();
		_group.SetActive (false);
	}

	/// <summary>
	/// A product of a new use code starts from its first layout.
	/// </summary>
	public void SelectQDPave ()
	{
		_group.SetActive (true);
		PaveView_PaveAll._Instance.Select (0);
	}

	/// <summary>
	/// A product laid without channels has no layout to choose.
	/// </summary>
	public void Select_HPPave ()
	{
		ClosePaveGroup ();
	}
}
