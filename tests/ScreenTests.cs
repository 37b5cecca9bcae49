/*
 * Drives the menus the way a player does: launch the game, click named buttons, wait game time and
 * read the text dump from Game.Show. The helpers pick that dump apart. Button lines are indented
 * two spaces and start with the bracketed name, and text lines read "  name: value". Panel lines
 * start with "panel", top panel first. Several tests relaunch with keepPrefs to check that stars,
 * levels, skins and sound survive a quit or suspend.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The menu screens and the window/popup stack, as a player uses them.</summary>
public class ScreenTests
{
    /// <summary>The line `show` prints for the Button/Toggle NAME ("[NAME] ..."), or null.</summary>
    private static string Btn(string show, string name)
    {
        // Trim drops the indent, so results compare against "[name] ..." strings.
        return show.Split('\n').FirstOrDefault(l => l.StartsWith("  [" + name + "]"))?.Trim();
    }

    /// <summary>The first `show` text named NAME printed after the line of button AFTER.</summary>
    private static string TextAfter(string show, string after, string name)
    {
        string[] lines = show.Split('\n');
        int i = Array.FindIndex(lines, l => l.StartsWith("  [" + after + "]"));
        // If the button is absent, FindIndex gives -1 and the search starts at the top; the cut of
        // name.Length + 4 drops the two-space indent and the ": " after the name.
        string line = lines.Skip(i + 1).FirstOrDefault(l => l.StartsWith("  " + name + ": "));
        return line?.Substring(name.Length + 4);
    }

    private static string[] Panels(string show)
    {
        // Multiline makes ^ match at each line start, so there is one match per printed panel, in
        // print order.
        return Regex.Matches(show, "^panel (\\S+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    private static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    private static GameMain Main => MonoSingleton<GameMain>.Instance;

    [Fact]
    public void Start_ShowsSavedStarsAndRecord()
    {
        Game.Launch();
        Assert.Equal(new[] { "StartUICtr" }, Panels(Game.Show()));
        Assert.Equal("0", Game.Text("txtStar"));
        Assert.Equal("0", Game.Text("txtRecord"));

        PlayerPrefs.SetInt("playerStar", 42);
        PlayerPrefs.SetInt("score", 17);
        PlayerPrefs.SetInt("第一次打开游戏", 0);
        PlayerPrefs.SetInt("ballCountLevel", 3);
        PlayerPrefs.SetInt("used", 2);
        PlayerPrefs.SetInt("isOnSound", 1);
        PlayerPrefs.Save();
        // A relaunch that keeps the prefs file: ballCountLevel 3 yields 6 balls, used 2 selects
        // effect 2, and isOnSound 1 means sound is off.
        Game.Launch(keepPrefs: true);
        Assert.Equal("42", Game.Text("txtStar"));
        Assert.Equal("17", Game.Text("txtRecord"));
        Assert.Equal(6, Main.ballCount);
        Assert.Equal(2, MonoSingleton<CreateCtr>.Instance.effectSerial);
        Assert.False(Main.isOn_Sound);
    }

    [Fact]
    public void SettingsList_SlidesOutRefusesFastClickSlidesBack()
    {
        Game.Launch();
        // The sound button only appears in the dump once the settings list has slid out.
        Assert.Null(Btn(Game.Show(), "btnSound"));
        Game.Click("btnSet");
        Assert.NotNull(Btn(Game.Show(), "btnSound"));
        // A second click during the slide is refused with a log line, and the list stays out.
        Game.Click("btnSet");
        Assert.Contains("点击过快", Game.Logs);
        Assert.DoesNotContain("收回", Game.Logs);
        Game.Wait(1f);
        Assert.NotNull(Btn(Game.Show(), "btnSound"));

        Game.Click("btnSet");
        Game.Wait(1f);
        Assert.Contains("收回", Game.Logs);
        Assert.Null(Btn(Game.Show(), "btnSound"));
    }

    [Fact]
    public void Sound_TogglesIconPrefAndHitSoundAndHoldsAfterRelaunch()
    {
        Game.Launch();
        Game.Click("btnSet");
        Game.Wait(1f);
        // From the default, the first click mutes: the icon turns white, the pref becomes 1, and
        // playing a hit sound logs nothing.
        Game.Click("btnSound");
        Assert.Contains("sprite=Sound_white", Btn(Game.Show(), "btnSound"));
        Assert.Equal(1, PlayerPrefs.GetInt("isOnSound"));
        MonoSingleton<QAudioSingleton>.Instance.PlayerEffectAudio(AudioName.Baseball, 1f);
        Assert.DoesNotContain("Sound:", Game.Logs);

        Game.Click("btnSound");
        Assert.Contains("sprite=Sound_blue", Btn(Game.Show(), "btnSound"));
        Assert.Equal(0, PlayerPrefs.GetInt("isOnSound"));
        MonoSingleton<QAudioSingleton>.Instance.PlayerEffectAudio(AudioName.Baseball, 1f);
        Assert.Contains("Sound: Baseball", Game.Logs);

        Game.Click("btnSound");
        // The third click mutes again; after quit and relaunch the sound stays silent.
        Game.Run("quit");
        Game.Launch(keepPrefs: true);
        MonoSingleton<QAudioSingleton>.Instance.PlayerEffectAudio(AudioName.Baseball, 1f);
        Assert.DoesNotContain("Sound:", Game.Logs);
    }

    [Fact]
    public void Upgrades_BuyLowersStarsAndRaisesLevel()
    {
        Game.Launch();
        Main.star = 25;
        Game.Click("btnUpgrade");
        string show = Game.Show();
        Assert.Equal("UpgradeUICtr", Panels(show)[0]);
        // Fresh levels are all 1, so each upgrade costs 10 and there are 4 balls.
        Assert.Equal(new[] { "25", "4", "10", "1", "10", "1", "10" },
            new[] { "txtStar", "txtCount", "txtCountCost", "txtFireLevel", "txtFireCost", "txtSpeedLevel", "txtSpeedCost" }.Select(Game.Text));

        Game.Click("btnUpSpeed");
        // 25 − 10 leaves 15 stars, and speed level 2 costs 40.
        Assert.Equal(("15", "2", "40"), (Game.Text("txtStar"), Game.Text("txtSpeedLevel"), Game.Text("txtSpeedCost")));
        Game.Click("btnUpCount");
        show = Game.Show();
        Assert.Equal(("5", "5", "20"), (Game.Text("txtStar"), Game.Text("txtCount"), Game.Text("txtCountCost")));
        // Each purchase is already in prefs before any quit or suspend.
        Assert.Equal((2, 2), (PlayerPrefs.GetInt("ballCountLevel"), PlayerPrefs.GetInt("ballSpeedLevel")));
        // With 5 stars, both the 20-star ball upgrade and the 10-star fire upgrade are greyed, and
        // the clicks that follow change nothing.
        Assert.Contains("(greyed)", Btn(show, "btnUpCount"));
        Assert.Contains("(greyed)", Btn(show, "btnUpFire"));

        Game.Click("btnUpCount");
        Game.Click("btnUpSpeed");
        Assert.Equal((5, 2, 2), (Main.star, Main.ballCountLevel, Main.ballSpeedLevel));
        Game.Click("imgBg");
        Assert.Equal("StartUICtr", Panels(Game.Show())[0]);
        Assert.Equal("5", Game.Text("txtStar"));
    }

    [Fact]
    public void Skins_BuyUnlocksThenToggleEquips()
    {
        Game.Launch();
        Main.star = 400;
        Game.Click("btnSkin");
        string show = Game.Show();
        Assert.Equal("SkinUICtr", Panels(show)[0]);
        // Skin 0 is equipped on a fresh launch; with 400 stars skin 1 is buyable while skins 3 to
        // 5 are greyed.
        Assert.Equal("[btnUse0] on", Btn(show, "btnUse0"));
        Assert.Equal("使用中", TextAfter(show, "btnUse0", "Label"));
        Assert.Equal("[btnBuy1]", Btn(show, "btnBuy1"));
        Assert.All(new[] { "btnBuy3", "btnBuy4", "btnBuy5" }, b => Assert.Contains("(greyed)", Btn(show, b)));

        Game.Click("btnBuy2");
        show = Game.Show();
        Assert.Null(Btn(show, "btnBuy2"));
        Assert.Equal("[btnUse2] off", Btn(show, "btnUse2"));
        // Buying skin 2 takes 300 stars and records skin2=1 but does not equip it: used stays 0.
        Assert.Equal(("100", 1, 0), (Game.Text("txtStar"), PlayerPrefs.GetInt("skin2"), PlayerPrefs.GetInt("used")));

        // The use toggles are one group: equipping skin 2 unchecks skin 0, and tapping it again keeps it on.
        Game.Click("btnUse2");
        Game.Click("btnUse2");
        show = Game.Show();
        Assert.Equal(("[btnUse2] on", "[btnUse0] off"), (Btn(show, "btnUse2"), Btn(show, "btnUse0")));
        Assert.Equal(("使用中", "使用"), (TextAfter(show, "btnUse2", "Label"), TextAfter(show, "btnUse0", "Label")));
        Assert.Equal((2, 2), (PlayerPrefs.GetInt("used"), MonoSingleton<CreateCtr>.Instance.effectSerial));

        Game.Click("btnBuy1");
        show = Game.Show();
        // Skin 1 costs 300, as the persistence test shows, so with 100 stars left the click is
        // refused and nothing is spent or unlocked.
        Assert.Contains("(greyed)", Btn(show, "btnBuy1"));
        Assert.Equal((100, 0), (Main.star, PlayerPrefs.GetInt("skin1")));
        Game.Click("imgBg");
        Assert.Equal("StartUICtr", Panels(Game.Show())[0]);
    }

    [Fact]
    public void Shop_SendsPurchaseAndOnlyPaidAnswerAddsStars()
    {
        Game.Launch();
        Game.Click("btnAddStar");
        Assert.Equal(new[] { "ShopUICtr", "StartUICtr" }, Panels(Game.Show()));
        // The purchase request is logged after a short wait but adds no stars by itself.
        Game.Click("btnBuyStar1");
        Game.Wait(0.1f);
        Assert.Contains("Pay_test1(gold_300)", Game.Logs);
        Assert.Equal(0, Main.star);

        // Only the paid answer for the product id credits the stars and refreshes the star text.
        MonoSingleton<MIManager>.Instance.GetPayMessgae("gold_300");
        Assert.Equal(300, Main.star);
        Assert.Equal("300", Game.Text("txtStar"));
        Game.Click("btnBuyStar5");
        Assert.Contains("buy_test2(gold_double)", Game.Logs);
        Assert.Equal("[btnBuyStar5]", Btn(Game.Show(), "btnBuyStar5"));
        MonoSingleton<MIManager>.Instance.GetPayMessgae("gold_double");
        // The paid answer for the double product adds no stars and only disables its button.
        Assert.Contains("(not interactable)", Btn(Game.Show(), "btnBuyStar5"));

        Game.Click("imgBg");
        Assert.Equal(new[] { "StartUICtr" }, Panels(Game.Show()));
        Assert.Equal("300", Game.Text("txtStar"));
    }

    [Fact]
    public void Quit_EscapeOpensPopupCancelResumesDoubleEscapeQuits()
    {
        Game.Launch();
        Main.star = 55;
        // Escape opens the quit popup and pauses by setting timeScale to 0.
        Game.Run("key Escape");
        Assert.Equal("QuitUICtr", Panels(Game.Show())[0]);
        Assert.Equal("Click again to quit app", Game.Text("txtShow"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Player.Quit);

        Game.Click("btnCancle");
        Assert.Equal(new[] { "StartUICtr" }, Panels(Game.Show()));
        Assert.Equal(1f, Time.timeScale);

        Game.Wait(0.6f);
        // After cancelling, one Escape only reopens the popup; the second quits, and the prefs
        // file on disk then holds the 55 stars.
        Game.Run("key Escape");
        Assert.False(Player.Quit);
        Game.Run("key Escape");
        Assert.True(Player.Quit);
        Assert.Contains("\"playerStar\":55", File.ReadAllText(Game.PrefsFile));
    }

    [Fact]
    public void Persistence_ProgressSurvivesQuitAndSuspendSaves()
    {
        Game.Launch();
        Main.star = 400;
        Game.Click("btnUpgrade");
        Game.Click("btnUpCount");
        Game.Click("imgBg");
        Game.Click("btnSkin");
        Game.Click("btnBuy1");
        Game.Click("btnUse1");
        Game.Click("imgBg");
        Game.Click("btnSet");
        Game.Wait(1f);
        Game.Click("btnSound");
        Main.firepowerLevel = 3;
        Game.Run("suspend");
        // Suspend writes the prefs, including the fire level set directly on GameMain; 400 − 10
        // for the ball upgrade − 300 for skin 1 leaves 90.
        Assert.Equal((90, 3), (PlayerPrefs.GetInt("playerStar"), PlayerPrefs.GetInt("firepowerLevel")));
        // Written after the save, and the relaunch shows 33, so quitting does not overwrite the
        // score pref.
        PlayerPrefs.SetInt("score", 33);
        Game.Run("quit");

        Game.Launch(keepPrefs: true);
        Assert.Equal(("90", "33"), (Game.Text("txtStar"), Game.Text("txtRecord")));
        // Ball level 2 gives 5 balls, and the single sound click from the default left sound off.
        Assert.Equal((2, 5, 3, false), (Main.ballCountLevel, Main.ballCount, Main.firepowerLevel, Main.isOn_Sound));
        Assert.Equal(1, MonoSingleton<CreateCtr>.Instance.effectSerial);
        Game.Click("btnSkin");
        string show = Game.Show();
        Assert.Null(Btn(show, "btnBuy1"));
        Assert.Equal("[btnUse1] on", Btn(show, "btnUse1"));
        Assert.Equal("使用中", TextAfter(show, "btnUse1", "Label"));
    }

    [Fact]
    public void DoubleStar_CountsDownThenOpensSettlement()
    {
        Game.Launch();
        Singleton<QUISingleton>.Instance.OpenPanel<DoubleStarUICtr>(ePanelType.Popup);
        Assert.Equal("DoubleStarUICtr", Panels(Game.Show())[0]);
        // The countdown starts at 7 and drops once a second: 3.05 s later it reads 4, and past 7 s
        // the popup and the start window give way to the settlement panel alone.
        Assert.Equal("7", Game.Text("txtTime"));
        Game.Wait(3.05f);
        Assert.Equal("4", Game.Text("txtTime"));
        Game.Wait(4.1f);
        Assert.Equal(new[] { "SettlementUICtr" }, Panels(Game.Show()));

        Singleton<QUISingleton>.Instance.OpenPanel<DoubleStarUICtr>(ePanelType.Popup);
        Assert.Equal("7", Game.Text("txtTime"));
        // Tapping the background skips the countdown and goes straight to settlement.
        Game.Click("imgBg");
        Assert.Equal(new[] { "SettlementUICtr" }, Panels(Game.Show()));
    }

    [Fact]
    public void QUISingleton_PopupStack_ReopenClosesAboveAndLastCloseShowsWindow()
    {
        Game.Launch();
        QUISingleton ui = Singleton<QUISingleton>.Instance;
        ui.OpenPanel<ShopUICtr>(ePanelType.Popup);
        Assert.Equal(new[] { "ShopUICtr", "StartUICtr" }, Panels(Game.Show()));
        ui.OpenPanel<PauseUICtr>(ePanelType.Popup);
        ui.OpenPanel<QuitUICtr>(ePanelType.Popup);
        Assert.Equal(new[] { "QuitUICtr", "PauseUICtr", "ShopUICtr", "StartUICtr" }, Panels(Game.Show()));

        // Reopening a popup already on the stack closes every popup above it instead of adding a
        // second copy.
        ui.OpenPanel<ShopUICtr>(ePanelType.Popup);
        Assert.Equal(new[] { "ShopUICtr", "StartUICtr" }, Panels(Game.Show()));

        Main.star = 8;
        // Closing the last popup shows the window again, and its star text picks up the new value.
        ui.ClosePopupPanel();
        Assert.Equal(new[] { "StartUICtr" }, Panels(Game.Show()));
        Assert.Equal("8", Game.Text("txtStar"));
        // With no popup left, closing only logs a message.
        ui.ClosePopupPanel();
        Assert.Contains("确定还有弹窗吗", Game.Logs);
    }
}
