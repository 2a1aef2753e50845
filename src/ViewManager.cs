/*
 * Keeps at most one live instance per ViewName, built from a prefab under Resources at ViewPath
 * plus the enum's name and parented under a shared UI Root. ShowView and CreatButHide reuse a
 * stored instance or create one, HideView and HideViewAlpha hide it, and DeleView destroys it.
 * Every view other than LoginView also subscribes a handler to ModelManager.onLogoutEvent that
 * deletes it on logout, and DeleView removes that handler. All state is static and shared.
 */
using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

public class ViewManager : Singleton<ViewManager>
{
    static Dictionary<ViewName, GameObject> _ViewContainer = new Dictionary<ViewName, GameObject>();
    /// <summary>
    /// Keeps each view's logout handler so DeleView can remove that exact delegate.
    /// </summary>
    static Dictionary<ViewName, System.Action> _LogoutDels = new Dictionary<ViewName, System.Action>();

    static string _ViewPath;
    static Transform _ViewParent;

    /// <summary>
    /// 当前页面根据屏幕分辨率调整
    /// </summary>
    public static string ViewPath
    {
        get
        {
            // The folder is picked by ResolutionUtility.IsWideScreen on first use and then never
            // changes.
            if (_ViewPath == null || _ViewPath.Length == 0)
            {
                if (ResolutionUtility.IsWideScreen)
                    _ViewPath = "View/16-9/";
                else
                    _ViewPath = "View/4-3/";
            }

            return _ViewPath;
        }
    }

    /// <summary>
    /// Transform根节点
    /// </summary>
    public static Transform UIRoot
    {
        get
        {
            // The root is built from this folder's UI Root prefab on first use, and rebuilt if it
            // has been destroyed.
            if (_ViewParent == null)
            {
                _ViewParent = GameObject.Instantiate(Resources.Load<Transform>(ViewPath + "UI Root"));
                _ViewParent.localPosition = new Vector3(220, 0, 0);
                _ViewParent.localScale = Vector3.one;
                _ViewParent.name = "UI Root";
            }

            return _ViewParent;
        }
    }

    /// <summary>
    /// 记录当前底部子页面
    /// </summary>
    /// <value>The current child view.</value>
    public static ViewName CurrentChildView { get; set; }

    /// <summary>
    /// 创建页面
    /// </summary>
    /// <returns>The view.</returns>
    /// <param name="viewName">View name.</param>
    /// <param name="pos">Position.</param>
    static Transform CreatView(string viewName, Vector3 pos = new Vector3())
    {
        Transform objT = Resources.Load<Transform>(ViewPath + viewName);

        // A missing prefab yields null instead of an instance.
        if (objT == null)
            return null;

        Transform newView = GameObject.Instantiate(objT);
        newView.parent = UIRoot;
        newView.localPosition = pos;
        newView.localScale = Vector3.one;

        return newView;
    }


    static Transform CreatView(ViewName viewName, Vector3 pos = new Vector3())
    {
        Transform newView = CreatView(viewName.ToString(), pos);

        if (newView == null)
        {
            Debug.LogError("没有对应的页面 " + viewName.ToString());
            return null;
        }

        // Add throws on a duplicate key, so callers create a view only after checking for or
        // removing the entry.
        _ViewContainer.Add(viewName, newView.gameObject);

        if(viewName != ViewName.LoginView)
        {
            // 退出登陆时， 清除对应的view
            _LogoutDels[viewName] = delegate()
            {
                DeleView(viewName);
            };
            // Replacing the stored delegate before subscribing keeps the dictionary pointing at
            // the one currently subscribed.
            ModelManager.onLogoutEvent += _LogoutDels[viewName];
        }

        return newView;
    }

    /// <summary>
    /// 显示页面
    /// </summary>
    /// <param name="viewName"></param>
    /// <param name="pos"></param>
    public static Transform ShowView(ViewName viewName, Vector3 pos = new Vector3())
    {
        if (_ViewContainer.ContainsKey(viewName))
        {
            GameObject g = _ViewContainer[viewName];
            // Unity reports a destroyed object as null; such a stale entry is dropped and the view
            // is built anew.
            if (g == null)
            {
                Debug.LogError(g + " is Null !!");
                _ViewContainer.Remove(viewName);
                g = CreatView(viewName).gameObject;
            }

            if (!g.activeSelf)
                g.SetActive(true);

            // Restores full opacity in case HideViewAlpha faded the view out.
            UIPanel panel = g.GetComponent<UIPanel>();
            if(panel != null && panel.alpha < 1.0f)
            {
                panel.alpha = 1;
            }

            // The position is applied on every show, so a reused view moves to pos as well.
            _ViewContainer[viewName].transform.localPosition = pos;

            return _ViewContainer[viewName].transform;
        }
        else
        {
            return CreatView(viewName, pos);
        }
    }

    /// <summary>
    /// 创建后隐藏页面
    /// </summary>
    /// <returns>The butt hide.</returns>
    /// <param name="viewName">View name.</param>
    /// <param name="pos">Position.</param>
    public static Transform CreatButHide(ViewName viewName, Vector3 pos = new Vector3())
    {
        if (_ViewContainer.ContainsKey(viewName))
        {
            GameObject view = _ViewContainer[viewName];
            // A destroyed entry is rebuilt, as in ShowView.
            if (view == null)
            {
                _ViewContainer.Remove(viewName);
                return CreatButHide(viewName, pos);
            }
            if (view.activeSelf)
                view.SetActive(false);

            return view.transform;
        }
        else
        {
            // A new view starts inactive and is stored, so a later ShowView only activates it.
            Transform v = CreatView(viewName, pos);
            v.gameObject.SetActive(false);
            return v;
        }
    }

    /// <summary>
    /// 设置view透明度为0，隐藏时为了对上一层的隔离
    /// </summary>
    /// <param name="name"></param>
    public static void HideViewAlpha(ViewName viewName)
    {
        if (_ViewContainer.ContainsKey(viewName))
        {
            // The view stays active but is drawn invisible; this needs a UIPanel on the view's
            // root.
            _ViewContainer[viewName].transform.GetComponent<UIPanel>().alpha = 0;
        }
    }

    /// <summary>
    /// 隐藏页面
    /// </summary>
    /// <param name="viewName"></param>
    public static void HideView(ViewName viewName)
    {
        if (_ViewContainer.ContainsKey(viewName))
            _ViewContainer[viewName].SetActive(false);
    }

    /// <summary>
    /// 清除View
    /// </summary>
    /// <param name="viewName"></param>
    public static void DeleView(ViewName viewName)
    {
        if (_ViewContainer.ContainsKey(viewName))
        {
            if(viewName != ViewName.LoginView)
            {
                // Removes the handler that CreatView added for this view.
                ModelManager.onLogoutEvent -= _LogoutDels[viewName];
            }

            // After destroying and forgetting the view, Resources.UnloadUnusedAssets frees assets
            // nothing references any more. An unknown name does nothing.
            GameObject.Destroy(_ViewContainer[viewName]);
            _ViewContainer.Remove(viewName);
            Resources.UnloadUnusedAssets();
        }
    }
}
