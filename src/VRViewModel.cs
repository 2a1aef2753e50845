using UnityEngine;
using com.sytelor;

/// <summary>
/// Shown while VR is on; its back button turns VR off and shows the room's buttons again.
/// </summary>
public class VRViewModel : MonoBehaviour
{
    [SerializeField]
    GameObject _Back;

    void Start()
    {
        UIEventListener.Get(_Back).onClick += OnBack;
    }

    void OnBack(GameObject g)
    {
        VRUtility.Enable(false, true);
        ViewManager.HideView(ViewName.VRView);
        PaveViewModel.Instance.IntoVRView(false);
    }
}
