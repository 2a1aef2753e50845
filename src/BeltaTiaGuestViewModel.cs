/*
 * Shows the More view and then deletes the guest view when the Back object is clicked.
 */
using UnityEngine;

public class BeltaTiaGuestViewModel : MonoBehaviour {

    [SerializeField]
    GameObject _Back;

    private void Start()
    {
        UIEventListener.Get(_Back).onClick += OnBack;
    }

    void OnBack(GameObject g)
    {
        ViewManager.ShowView(ViewName.MoreView);
        ViewManager.DeleView(ViewName.GuestView);
    }
}
