/*
 * Drives the child-menu tab bar. Clicking a label highlights it, shows its view and records that
 * view in ViewManager.CurrentChildView; clicking the label that is already selected does nothing.
 * Back shows a loading popup and deletes every child view except the current one. It then frees
 * unused assets, and half a second later it shows HomeView and deletes both the menu and the
 * current child view.
 */
using UnityEngine;
using System;
using com.sytelor;
/// <summary>
/// 子菜单视图
/// </summary>
public class ChildMenuViewModel : MonoBehaviour
{
    [SerializeField]
    private GameObject _Back;

    [SerializeField]
    private UILabel _Company;

    [SerializeField]
    private UILabel _Certificate;

    [SerializeField]
    private UILabel _ProjectCases;

    [SerializeField]
    private UILabel _Dealers;

    [SerializeField]
    private UILabel _Aptitudes;

    [SerializeField]
    private UILabel _Video;

    [SerializeField]
    private UILabel _Contact;

    /// <summary>
    /// The label now highlighted; each click handler compares against it to ignore repeated clicks.
    /// </summary>
    private UILabel _LastSelect;

    void Start()
    {
        // Set to _Company first, so the OnSelect below resets and then re-highlights that same
        // label without opening a view; the profile view is only recorded as current.
        _LastSelect = _Company;
        AddClickEven();
        OnSelect(_Company);
        ViewManager.CurrentChildView = ViewName.CompanyProfileView;
    }

    void AddClickEven()
    {
        UIEventListener.Get(_Back).onClick += OnBack;
        UIEventListener.Get(_Company.gameObject).onClick += OnCampany;
        UIEventListener.Get(_Certificate.gameObject).onClick += OnCertificate;
        UIEventListener.Get(_ProjectCases.gameObject).onClick += OnProjectCases;
        UIEventListener.Get(_Dealers.gameObject).onClick += OnDealers;
        UIEventListener.Get(_Aptitudes.gameObject).onClick += OnAptitudes;
        UIEventListener.Get(_Video.gameObject).onClick += OnVideo;
        UIEventListener.Get(_Contact.gameObject).onClick += OnContact;
    }

    void OnBack(GameObject g)
    {
        PopupsManager.ShowLoading();
        // The current child view is skipped here and is deleted last, in _InvokeBack, after
        // HomeView is shown.
        if (ViewManager.CurrentChildView != ViewName.CertificateView)
        {
            ViewManager.DeleView(ViewName.CertificateView);
        }
        if (ViewManager.CurrentChildView != ViewName.CompanyProfileView)
        {
            ViewManager.DeleView(ViewName.CompanyProfileView);
        }
        if (ViewManager.CurrentChildView != ViewName.ProjectCasesView)
        {
            ViewManager.DeleView(ViewName.ProjectCasesView);
        }
        if (ViewManager.CurrentChildView != ViewName.QualificationsView)
        {
            ViewManager.DeleView(ViewName.QualificationsView);
        }
        if (ViewManager.CurrentChildView != ViewName.DealerView)
        {
            ViewManager.DeleView(ViewName.DealerView);
        }
        if (ViewManager.CurrentChildView != ViewName.VideoView)
        {
            ViewManager.DeleView(ViewName.VideoView);
        }
        if (ViewManager.CurrentChildView != ViewName.ContactUsView)
        {
            ViewManager.DeleView(ViewName.ContactUsView);
        }
        Resources.UnloadUnusedAssets();
        GC.Collect();

        // Invoke finds the method by its name string, so renaming _InvokeBack breaks this call
        // without a compile error.
        Invoke("_InvokeBack", 0.5f);
    }

    private void _InvokeBack()
    {
        PopupsManager.Close();
        ViewManager.ShowView(ViewName.HomeView);

        ViewManager.DeleView(ViewName.ChildMenuView);
        ViewManager.DeleView(ViewManager.CurrentChildView);
    }

    void OnCampany(GameObject g)
    {
        if (_LastSelect == _Company)
        {
            return;
        }
        OnSelect(_Company, ViewName.CompanyProfileView);
    }

    void OnCertificate(GameObject g)
    {
        if (_LastSelect == _Certificate)
        {
            return;
        }
        OnSelect(_Certificate, ViewName.CertificateView);
    }

    void OnProjectCases(GameObject g)
    {
        if (_LastSelect == _ProjectCases)
        {
            return;
        }
        OnSelect(_ProjectCases, ViewName.ProjectCasesView);
    }

    void OnDealers(GameObject g)
    {
        if (_LastSelect == _Dealers)
        {
            return;
        }
        OnSelect(_Dealers, ViewName.DealerView);
    }

    void OnAptitudes(GameObject g)
    {
        if (_LastSelect == _Aptitudes)
        {
            return;
        }
        OnSelect(_Aptitudes, ViewName.QualificationsView);
    }

    void OnVideo(GameObject g)
    {
        if (_LastSelect == _Video)
        {
            return;
        }
        OnSelect(_Video, ViewName.VideoView);
    }

    void OnContact(GameObject g)
    {
        if (_LastSelect == _Contact)
        {
            return;
        }
        OnSelect(_Contact, ViewName.ContactUsView);
    }

    /// <summary>
    /// With the default ViewName.None, only the highlight moves.
    /// </summary>
    void OnSelect(UILabel btn, ViewName view = ViewName.None)
    {
        if (_LastSelect != null)
        {
            // Each label's first child is its selection marker; a label with no child throws here.
            _LastSelect.color = Manager.SelectColor;
            _LastSelect.transform.GetChild(0).gameObject.SetActive(false);
        }

        btn.color = Color.white;
        btn.transform.GetChild(0).gameObject.SetActive(true);
        _LastSelect = btn;
        if (view == ViewName.None)
        {
            return;
        }

        Transform t = ViewManager.ShowView(view);
        // When the view cannot be shown, the highlight has already moved but CurrentChildView
        // keeps its old value.
        if (t == null)
            return;
        t.GetComponent<Control_ChildView>().PlayTween();

        ViewManager.CurrentChildView = view;
    }
}
