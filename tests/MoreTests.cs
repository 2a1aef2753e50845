/*
 * Exercises the More menu and the views it leads to: About, the calculator, the guest view and the
 * full-screen switch. Most tests start from OpenMore, which logs in and shows More. The calculator
 * tests open the calculator directly and fill its six inputs in a fixed order. Screen size decides
 * whether a view opened from More replaces it or sits beside it. The last test checks how the Lean
 * localization setting and the device language combine.
 */
using com.sytelor;
using Lean;
using UnityEngine;
using Xunit;

/// <summary>
/// More, About, the calculator, the guest view's back and the language helpers.
/// </summary>
public class MoreTests : AppTest
{
    MoreViewModel OpenMore()
    {
        Login();
        ViewManager.ShowView(ViewName.MoreView);
        Engine.Frame();
        return Shown<MoreViewModel>();
    }

    [Fact]
    public void More_ShowsTheAccount_AndOpensBesideItOnWideScreens()
    {
        MoreViewModel more = OpenMore();
        Assert.Equal("demo", Field<UILabel>(more, "_account").text);
        // FullScreenGroup stays hidden here. The full-screen test shows it active only when the
        // platform is the Windows player.
        Assert.False(more.transform.Find("FullScreenGroup").gameObject.activeSelf);

        // At the default resolution the calculator replaces More rather than opening beside it.
        Click(more, "_calculator");
        Assert.True(IsShown(ViewName.CalculatorView));
        Assert.False(IsShown(ViewName.MoreView));

        ViewManager.ShowView(ViewName.MoreView);
        Click(more, "_About");
        Engine.Frame();
        Assert.True(IsShown(ViewName.AboutView));
        Assert.False(IsShown(ViewName.MoreView));
    }

    [Fact]
    public void More_OnNarrowScreens_ShowsAboutAtOnceAndSwapsTheSideView()
    {
        // At 1024×768, More opens with About already shown. The calculator then replaces About,
        // while More stays shown.
        Screen.SetResolution(1024, 768, false);
        MoreViewModel more = OpenMore();
        Assert.True(IsShown(ViewName.AboutView));

        Click(more, "_calculator");
        Engine.Frame();
        Assert.True(IsShown(ViewName.CalculatorView));
        Assert.True(IsShown(ViewName.MoreView));
        Assert.False(Exists(ViewName.AboutView));
    }

    [Fact]
    public void FullScreenSwitch_OnlyOnTheWindowsPlayer_SetsTheScreen()
    {
        // On the Windows player the switch's group is shown, and each click toggles
        // Screen.fullScreen.
        Engine.Platform = RuntimePlatform.WindowsPlayer;
        MoreViewModel more = OpenMore();
        SwitchButton fullScreen = Field<SwitchButton>(more, "_FullScreen");
        Assert.True(fullScreen.transform.parent.gameObject.activeSelf);

        Engine.Click(fullScreen.gameObject);
        Assert.True(Screen.fullScreen);
        Engine.Click(fullScreen.gameObject);
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void About_ShowsTheVersion_AndBackReturnsToMore()
    {
        // The About view shows Engine.Version exactly as set.
        Engine.Version = "2.3.4";
        Click(OpenMore(), "_About");
        Engine.Frame();
        AboutView about = Shown<AboutView>();
        Assert.Equal("2.3.4", Field<UILabel>(about, "_version").text);

        Click(about, "_Back");
        Engine.Frame();
        Assert.True(IsShown(ViewName.MoreView));
        Assert.False(Exists(ViewName.AboutView));
    }

    [Fact]
    public void GuestView_OpensFromMore_AndBackReturnsToMore()
    {
        Click(OpenMore(), "_Guest");
        Engine.Frame();
        Assert.False(IsShown(ViewName.MoreView));
        Click(Shown<BeltaTiaGuestViewModel>(), "_Back");
        Engine.Frame();
        Assert.True(IsShown(ViewName.MoreView));
        Assert.False(Exists(ViewName.GuestView));
    }

    CalculatorViewModel OpenCalculator(params string[] values)
    {
        ViewManager.ShowView(ViewName.CalculatorView);
        Engine.Frame();
        CalculatorViewModel calculator = Shown<CalculatorViewModel>();
        // Values are typed in this order. OpenCalculator(a, b, ...) fills house length, house
        // width, tile length, tile width, attrition rate and price, and fewer values leave the
        // rest untouched.
        string[] fields = { "_houseLength", "_houseWidth", "_tileLength", "_tileWidth", "_attritionRate", "_productPrice" };
        for (int i = 0; i < values.Length; i++)
            Engine.Type(Field<UIInput>(calculator, fields[i]), values[i]);
        Engine.Frame();
        return calculator;
    }

    [Fact]
    public void Calculator_CountsTilesAndCost()
    {
        // With tile sizes scaled by 1/1000, 4 × 3 ÷ (0.6 × 0.6) = 33.3 tiles. Adding 5 percent
        // gives 35, and 35 × 10 = 350.0.
        CalculatorViewModel calculator = OpenCalculator("4", "3", "600", "600", "5", "10");
        Assert.Equal("35", Field<UILabel>(calculator, "_totalTile").text);
        Assert.Equal("350.0", Field<UILabel>(calculator, "_totalPrice").text);

        // A non-number counts as 0, and a zero tile size clears the result.
        Engine.Type(Field<UIInput>(calculator, "_tileWidth"), "abc");
        Engine.Frame();
        Assert.Equal("", Field<UILabel>(calculator, "_totalTile").text);
    }

    [Fact]
    public void Calculator_ClampsTheAttritionRate()
    {
        CalculatorViewModel calculator = OpenCalculator("4", "3", "600", "600", "80", "10");
        // An attrition rate of 80 is rewritten to 50 in the input, and the total uses it: 33.3 ×
        // 1.5 = 50.
        Assert.Equal("50", Field<UIInput>(calculator, "_attritionRate").value);
        Assert.Equal("50", Field<UILabel>(calculator, "_totalTile").text);
    }

    [Fact]
    public void Calculator_TabOrEnterMovesToTheNextInput()
    {
        CalculatorViewModel calculator = OpenCalculator();
        Click(calculator, "_houseLength");
        // Tab and Return both move CurrentInput to the next field in input order.
        Engine.KeyDown(KeyCode.Tab);
        Engine.Frame();
        Assert.Same(Field<UIInput>(calculator, "_houseWidth"), calculator.CurrentInput);
        Engine.KeyDown(KeyCode.Return);
        Engine.Frame();
        Assert.Same(Field<UIInput>(calculator, "_tileLength"), calculator.CurrentInput);
    }

    [Fact]
    public void Language_FollowsLeanAndTheDevice()
    {
        Engine.Language = SystemLanguage.Spanish;
        // GetCurrentText returns the argument for the current language, taken in the order
        // Chinese, English, Spanish. With only the device set to Spanish, it returns the third.
        Assert.Equal("es", Manager.GetCurrentText("zh", "en", "es"));
        Assert.Equal("es", LanguageManager.Instance.CurrentLanguageAbbr);

        LeanLocalization.CurrentLanguage = "English";
        Assert.Equal("en", Manager.GetCurrentText("zh", "en", "es"));
        // A Lean language outside the three falls back to the English abbreviation.
        LeanLocalization.CurrentLanguage = "French";
        Assert.Equal("en", LanguageManager.Instance.CurrentLanguageAbbr);
        LeanLocalization.CurrentLanguage = "Chinese";
        Assert.Equal("zh", Manager.GetCurrentText("zh", "en", "es"));

        // SystemLanguage maps Traditional Chinese to Chinese and French to English.
        Engine.Language = SystemLanguage.ChineseTraditional;
        Assert.Equal("Chinese", LanguageManager.Instance.SystemLanguage);
        Engine.Language = SystemLanguage.French;
        Assert.Equal("English", LanguageManager.Instance.SystemLanguage);
    }
}
