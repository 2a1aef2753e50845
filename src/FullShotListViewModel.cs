using System;
using UnityEngine;

/// <summary>
/// The panorama list view; its opener sets _backDel, which the back button runs.
/// </summary>
public class FullShotListViewModel : MonoBehaviour
{
    /// <summary>
    /// The live instance: set in Awake, cleared on destroy.
    /// </summary>
    public static FullShotListViewModel _instance;

    public Action _backDel;

    [SerializeField] private GameObject _back;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    void Start()
    {
        UIEventListener.Get(_back).onClick += g =>
        {
            if (_backDel != null)
                _backDel();
        };
    }
}
