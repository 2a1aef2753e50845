/*
 * Wires the four main-menu buttons to view switches, and one second after Start slides the buttons
 * in with staggered tweens. Each handler asks ViewManager to hide the home view and show its
 * target view. The company-profile handler also records the shown view's Control_ChildView in
 * Control_ChildView.LastView.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeViewModel : MonoBehaviour {
	
	#region Member

	[SerializeField]
	private MyButton_OnOffIcon _intoCompanyContent;		
	[SerializeField]
	private MyButton_OnOffIcon _productCenter;			
	[SerializeField]
	private MyButton_OnOffIcon _interaction;			
	[SerializeField]
	private MyButton_OnOffIcon _more;	

	private List<TweenPosition> _btnTweenList = new List<TweenPosition> ();						// 主菜单按钮滚动list	

	#endregion

	#region MonoBehaviour Method

	// Use this for initialization
	private void Start () {
		_AddEvent ();

		// 主菜单按钮动画执行延迟执行1s (和其他界面动画配合)
		Invoke ("_InitBtnPos", 1.0f);
	}
	#endregion
	
	#region Private Method

	// 注册按钮事件
	private void _AddEvent () {
		_intoCompanyContent._SelectAction	+= OnIntoCompanyContent;
		_productCenter._SelectAction		+= OnProduct;
		_interaction._SelectAction			+= OnInteraction;
		_more._SelectAction					+= OnMore;
	}

	// 进入公司概况
	private void OnIntoCompanyContent () {
		ViewManager.HideView (ViewName.HomeView);
		ViewManager.ShowView (ViewName.ChildMenuView, Vector3.zero);

		// ShowView's return value is used directly, so the profile view's object must carry a
		// Control_ChildView component.
		Control_ChildView.LastView = ViewManager.ShowView (ViewName.CompanyProfileView, Vector3.zero).GetComponent <Control_ChildView> ();
	}
	
	// 进入产品中心
	private void OnProduct () {
		ViewManager.HideView (ViewName.HomeView);
		ViewManager.ShowView (ViewName.ProductContainerView, Vector3.zero);
	}
	
	// 进入互动体验
	private void OnInteraction () {
		ViewManager.HideView (ViewName.HomeView);
		ViewManager.ShowView (ViewName.SceneView, Vector3.zero);
	}
	
	// 进入更多界面
	private void OnMore () {
		ViewManager.ShowView (ViewName.MoreView, Vector3.zero);
		ViewManager.HideView (ViewName.HomeView);
	}

	// 按钮位置初始化
	private void _InitBtnPos () {
		// The tweens are collected here, in the delayed call, and are appended to the list on each
		// call.
		_btnTweenList.Add (_intoCompanyContent.GetComponent <TweenPosition> ());
		_btnTweenList.Add (_productCenter.GetComponent <TweenPosition> ());
		_btnTweenList.Add (_interaction.GetComponent <TweenPosition> ());
		_btnTweenList.Add (_more.GetComponent <TweenPosition> ());

		// Button i waits i*0.1s and then moves for 0.2s, so the fourth button starts at 0.3s and
		// settles 0.5s after the call.
		for (int i = 0; i < _btnTweenList.Count; i++) {
			_btnTweenList [i].duration = 0.2f;
			_btnTweenList [i].delay = i * 0.1f;
			_btnTweenList [i].Play (true);
		}
	}

	#endregion
}
