/*
 * Checks the framework services of a freshly launched game: QIOHelper storage in PlayerPrefs, the
 * language tables and switching between them, QSaveSingleton's caches, the SDK banner flag and the
 * Android login call. Each test launches the game afresh, and several relaunch with keepPrefs:
 * true to show that saved values survive a restart. CountingCache counts its Save and Loading
 * calls in static fields, so the save test can see how often QSaveSingleton reaches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScoreRecord
{
    public string name;
    public int score;
}

public class CountingCache : IQDataCache
{
    /// <summary>
    /// Static, so the counts add up over every instance and persist between tests; the save test
    /// zeroes them before launching.
    /// </summary>
    public static int Saves;
    public static int Loads;

    public void Save()
    {
        Saves++;
    }

    public void Loading()
    {
        Loads++;
    }
}

public class FrameworkTests
{
    [Fact]
    public void QIOHelper_ObjectRoundTripsEscapedAndMissingKeyIsNull()
    {
        Game.Launch();
        QIOHelper.SetData("rec", new ScoreRecord { name = "Ann \"A\"", score = 42 });
        string stored = PlayerPrefs.GetString("rec");
        // The quote is stored percent-escaped as %22 and no raw quote is left, yet reading back
        // restores it.
        Assert.Contains("%22", stored);
        Assert.DoesNotContain("\"", stored);
        // keepPrefs: true relaunches with PlayerPrefs kept, so the reads below happen after a
        // restart.
        Game.Launch(keepPrefs: true);
        ScoreRecord back = QIOHelper.GetData<ScoreRecord>("rec");
        Assert.Equal("Ann \"A\"", back.name);
        Assert.Equal(42, back.score);
        Assert.Null(QIOHelper.GetData<ScoreRecord>("missing"));
    }

    [Fact]
    public void QIOHelper_TypedHelpersSaveAndDeleteRemoves()
    {
        Game.Launch();
        // Before anything is saved, each getter returns the default it was passed.
        Assert.Equal(5, QIOHelper.GetIntDateByKey("i", 5));
        Assert.Equal(0.5f, QIOHelper.GetFloatDateByKey("f", 0.5f));
        Assert.Equal("d", QIOHelper.GetStrDateByKey("s", "d"));
        QIOHelper.SaveIntDataByKey("i", 7);
        QIOHelper.SaveFloatDataByKey("f", 2.25f);
        QIOHelper.SaveStrDataByKey("s", "text");
        Game.Launch(keepPrefs: true);
        Assert.Equal(7, QIOHelper.GetIntDateByKey("i", 5));
        Assert.Equal(2.25f, QIOHelper.GetFloatDateByKey("f", 0.5f));
        Assert.Equal("text", QIOHelper.GetStrDateByKey("s", "d"));
        // DeleteData removes only "i", which falls back to its default while "s" remains;
        // DeleteAllData then clears the rest.
        QIOHelper.DeleteData("i");
        Assert.Equal(5, QIOHelper.GetIntDateByKey("i", 5));
        Assert.True(PlayerPrefs.HasKey("s"));
        QIOHelper.DeleteAllData();
        Assert.False(PlayerPrefs.HasKey("s"));
        Assert.False(PlayerPrefs.HasKey("f"));
    }

    [Fact]
    public void Language_InitLoadsTablesAndChangeLanguageSwitchesAndSaves()
    {
        Game.Launch();
        Singleton<QLanguageSingleton>.Instance.Init();
        GameDateLoad load = MonoSingleton<GameDateLoad>.Instance;
        // After Init with nothing saved, the Letter table holds the language-1 texts and 1 is
        // stored under _keyLanguageType.
        Assert.Equal("你好", load.GetDicInfo("Letter")[1]["text"]);
        Assert.Equal(1, PlayerPrefs.GetInt("_keyLanguageType", -1));
        Assert.NotNull(load.GetDicInfo("LatterTable"));
        Assert.NotNull(load.GetDicInfo("ChallengeWord"));
        // An unknown table name gives null rather than an empty table.
        Assert.Null(load.GetDicInfo("Unknown"));

        Singleton<QLanguageSingleton>.Instance.ChangeLanguageType(eLanguageType.English);
        Assert.Equal("Goodbye", load.GetDicInfo("Letter")[2]["text"]);
        Assert.Equal("Kitten", load.GetDicInfo("ChallengeWord")[1]["hint"]);

        // After a relaunch with prefs kept, Init picks up the saved English choice, so row 1 reads
        // "Hello".
        Game.Launch(keepPrefs: true);
        Singleton<QLanguageSingleton>.Instance.Init();
        Assert.Equal("Hello", MonoSingleton<GameDateLoad>.Instance.GetDicInfo("Letter")[1]["text"]);
    }

    [Fact]
    public void Language_ImportDateGetDateReadsKeyValueFile()
    {
        Game.Launch();
        Dictionary<string, string> d = ImportDate.GetDate("English/Letter");
        // Keys are expected in the order id, 1, 2, with "id" mapped to "key".
        Assert.Equal(new[] { "id", "1", "2" }, d.Keys);
        Assert.Equal("hello", d["1"]);
        Assert.Equal("key", d["id"]);
    }

    [Fact]
    public void QSaveSingleton_LoadsAtLaunchSavesAllOrByTypeUnknownTypeLogs()
    {
        CountingCache.Loads = 0;
        CountingCache.Saves = 0;
        Game.Launch();
        Assert.Equal(1, CountingCache.Loads);
        Singleton<QSaveSingleton>.Instance.SaveData();
        Assert.Equal(1, CountingCache.Saves);
        Singleton<QSaveSingleton>.Instance.SaveData(typeof(CountingCache));
        Assert.Equal(2, CountingCache.Saves);
        // A type with no registered cache saves nothing and logs the error text instead.
        Singleton<QSaveSingleton>.Instance.SaveData(typeof(string));
        Assert.Equal(2, CountingCache.Saves);
        Assert.Contains("Error: 没有该类型", Game.Logs);
    }

    [Fact]
    public void QSDKManager_InitClearsBannerFlagAndLoadSuccessSetsIt()
    {
        Game.Launch();
        QSDKManager sdk = MonoSingleton<QSDKManager>.Instance;
        // LoadBannerAdsSus sets the flag, and a later Init clears it again.
        sdk.LoadBannerAdsSus();
        Assert.True(sdk.IsLoadBannerAds);
        sdk.Init();
        Assert.False(sdk.IsLoadBannerAds);
    }

    [Fact]
    public void MIManager_StartLogsInThroughCurrentActivity()
    {
        Game.Launch();
        Assert.Contains("Android: com.unity3d.player.UnityPlayer.currentActivity.login_test()", Game.Logs);
    }
}
