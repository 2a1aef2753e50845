/*
 * Puts Application.version into a label; the optional back button shows the More view, then
 * deletes this About view.
 */
using UnityEngine;
using com.sytelor;

public class AboutView : MonoBehaviour
{
    [SerializeField] private GameObject _Back;
    [SerializeField] private UILabel _version;

    void Start()
    {
        if (_Back != null)
        {
            UIEventListener.Get(_Back).onClick += OnBack;
        }
        _version.text = Application.version;
    }

    void OnBack(GameObject g)
    {
        ViewManager.ShowView(ViewName.MoreView);

        ViewManager.DeleView(ViewName.AboutView);
    }
}
