/*
 * Checks the login flow from start-up. The login view appears first, a correct account and
 * password reaches the product container view and removes the login view, and saved credentials
 * prefill the form. A failed attempt shows the server's message and still allows a retry, and
 * quitting from More returns to the login view.
 */
using com.sytelor;
using UnityEngine;
using Xunit;

/// <summary>
/// Start, log in and log out, against the server stand-in.
/// </summary>
public class LoginTests : AppTest
{
    [Fact]
    public void Start_ShowsTheLoginView()
    {
        Engine.Frame();
        Assert.True(IsShown(ViewName.LoginView));
    }

    [Fact]
    public void Login_WithTheRightPassword_ShowsTheCatalogueAndDeletesTheLoginView()
    {
        Login();
        Engine.Frame();
        Assert.False(Exists(ViewName.LoginView));
        // After a successful login, LoginInfo.Read holds the session's credentials.
        Assert.Equal("demo", LoginInfo.Read().Account);
    }

    [Fact]
    public void Login_ByEnter()
    {
        Engine.Run(0.1f);
        LoginViewModel login = Shown<LoginViewModel>();
        login.Account = "demo";
        login.Password = "123456";
        // Pressing Return submits the form just as the login button does.
        Engine.KeyDown(KeyCode.Return);
        Until(() => IsShown(ViewName.ProductContainerView));
    }

    [Fact]
    public void SavedCredentials_FillTheView_AndThePasswordOnlyWhenRemembered()
    {
        // Even with Clear called after Save, the next start prefills account and password and
        // checks the remember toggle.
        LoginInfo.Save("demo", "123456", true);
        LoginInfo.Clear();
        Engine.Run(0.1f);
        LoginViewModel login = Shown<LoginViewModel>();
        Assert.Equal("demo", login.Account);
        Assert.Equal("123456", login.Password);
        Assert.True(Field<UIToggle>(login, "_RememberPassword").value);

        // 'remember' off: the session keeps the password, the next start does not.
        Field<UIToggle>(login, "_RememberPassword").value = false;
        Click(login, "_LoginBtn");
        Until(() => IsShown(ViewName.ProductContainerView));
        // With remember off, the session still holds the password after logging in.
        Assert.Equal("123456", LoginInfo.Read().Password);

        // After logging out, the login view shows the account but an empty password, because
        // remember was off at login.
        ModelManager.OnLogout(false);
        Engine.Run(0.1f);
        login = Shown<LoginViewModel>();
        Assert.Equal("demo", login.Account);
        Assert.Equal("", login.Password);
    }

    [Theory]
    [InlineData("demo", "wrong", "账号或密码错误")]
    [InlineData("demo", "", "账号或密码不能为空")]
    public void FailedLogin_ShowsTheServersMessage_AndAllowsAnotherTry(string account, string password, string message)
    {
        Engine.Run(0.1f);
        LoginViewModel login = Shown<LoginViewModel>();
        login.Account = account;
        login.Password = password;
        Click(login, "_LoginBtn");
        // The error group appears only once the server has answered. The same view then accepts a
        // corrected password without being reopened.
        Until(() => Field<GameObject>(login, "_errowGroup").activeSelf);
        Assert.Equal(message, Field<UILabel>(login, "_errowText").text);

        login.Password = "123456";
        Click(login, "_LoginBtn");
        Until(() => IsShown(ViewName.ProductContainerView));
    }

    [Fact]
    public void Logout_EndsTheSessionAndDeletesEveryViewButLogin()
    {
        Login();
        ViewManager.ShowView(ViewName.MoreView);
        Engine.Frame();
        Click(Shown<MoreViewModel>(), "_Quit");
        Engine.Frame();
        // Quit clears the token, destroys the More and product container views and leaves the
        // login view shown.
        Assert.Null(ModelInfo.Token);
        Assert.False(Exists(ViewName.MoreView));
        Assert.False(Exists(ViewName.ProductContainerView));
        Assert.True(IsShown(ViewName.LoginView));
    }
}
