using System;
using System.IO;
using com.sytelor;
using Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine, server and data folder for each test, with the app's scene loaded as the player does.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected readonly BackendServer Server = new BackendServer();

    protected AppTest()
    {
        Server.Start();
        Engine.Reset();
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
        LoginInfo.Clear();
        // The layout and the channels' products are statics for the process, as in the app.
        PavingManager.PavingTypeItem = null;
        PavingManager.ProductItem_Main = PavingManager.ProductItem_Red = PavingManager.ProductItem_Green = PavingManager.ProductItem_Blue = null;
        // The app works the screen shape out once per process; every test shares the default 16:9 one.
        Assert.True(Manager.IsMobile);
        Scene.Load(Server.Url);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Server.Dispose();
    }

    /// <summary>
    /// Runs frames until the condition holds; fails the test after 10 s.
    /// </summary>
    protected static void Until(Func<bool> condition)
    {
        Assert.True(Engine.Until(condition), "timed out");
    }

    protected static bool IsShown(ViewName view)
    {
        Transform t = ViewManager.UIRoot.Find(view + "(Clone)");
        return t != null && t.gameObject.activeSelf;
    }

    protected static bool Exists(ViewName view)
    {
        return ViewManager.UIRoot.Find(view + "(Clone)") != null;
    }

    /// <summary>
    /// The script of a shown view (or of any active object under the UI root).
    /// </summary>
    protected static T Shown<T>() where T : Component
    {
        return ViewManager.UIRoot.GetComponentInChildren<T>();
    }

    protected static T Field<T>(Component owner, string field)
    {
        return Engine.Field<T>(owner, field);
    }

    protected static void Click(Component owner, string field)
    {
        object target = Engine.Field<object>(owner, field);
        Engine.Click(target is Component c ? c.gameObject : (GameObject)target);
    }

    /// <summary>
    /// Starts the app, types the credentials and logs in, waiting for the catalogue.
    /// </summary>
    protected static void Login(string account = "demo", string password = "123456")
    {
        Engine.Run(0.1f);
        LoginViewModel login = Shown<LoginViewModel>();
        login.Account = account;
        login.Password = password;
        Click(login, "_LoginBtn");
        Until(() => IsShown(ViewName.ProductContainerView));
    }
}
