using System;
using UnityEngine;

/// <summary>
/// The app's prefabs in their plainest working form: each view is built from its script (one child per
/// serialized reference), plus the few named children the code looks up, and registered where the app
/// loads it.
/// </summary>
public static partial class Prefabs
{
    public static void Register()
    {
        GameObject root = Engine.BuildPrefab("UI Root");
        Engine.RegisterResource("View/16-9/UI Root", root);
        Engine.RegisterResource("View/4-3/UI Root", root);
        RegisterPopups();
        RegisterStartViews();
        RegisterCatalogue();
        RegisterCustomers();
        RegisterCompany();
        RegisterPave();
        RegisterScenes();
    }

    /// <summary>
    /// Registers a view under both resolution folders.
    /// </summary>
    public static GameObject View(ViewName name, GameObject prefab)
    {
        prefab.name = name.ToString();
        Engine.RegisterResource("View/16-9/" + name, prefab);
        Engine.RegisterResource("View/4-3/" + name, prefab);
        return prefab;
    }

    public static GameObject View(ViewName name, Type script)
    {
        return View(name, Engine.BuildPrefab(script));
    }

    /// <summary>
    /// Gives each input of the view a display label, as NGUI inputs have.
    /// </summary>
    public static void InputLabels(GameObject root)
    {
        foreach (UIInput input in root.GetComponentsInChildren<UIInput>(true))
            input.label = Engine.AddChild(input.gameObject, "Label", typeof(UILabel)).GetComponent<UILabel>();
    }

    static void RegisterPopups()
    {
        Engine.RegisterResource("Popups/Loading", Engine.BuildPrefab("Loading"));
        Engine.RegisterResource("Popups/Toast", Engine.BuildPrefab("Toast", typeof(UILabel)));
        Engine.RegisterResource("Popups/ConfirmWithoutTitle", Engine.BuildPrefab(typeof(com.sytelor.MessageBox)));
        GameObject hotspot = Engine.BuildPrefab("Hotspot", typeof(UILabel));
        hotspot.GetComponent<UILabel>().text = "Hotspot";
        Engine.RegisterResource("Hotspot", hotspot);
    }

    static void RegisterStartViews()
    {
        GameObject login = View(ViewName.LoginView, typeof(LoginViewModel));
        login.transform.Find("_errowGroup").gameObject.SetActive(false);

        GameObject more = View(ViewName.MoreView, typeof(MoreViewModel));
        Transform fullScreen = more.transform.Find("_FullScreen");
        fullScreen.parent = Engine.AddChild(more, "FullScreenGroup").transform;

        GameObject calculator = View(ViewName.CalculatorView, typeof(CalculatorViewModel));
        calculator.AddComponent<MyKeyboard>();
        InputLabels(calculator);

        View(ViewName.AboutView, typeof(AboutView));
        View(ViewName.GuestView, typeof(BeltaTiaGuestViewModel));
    }
}
