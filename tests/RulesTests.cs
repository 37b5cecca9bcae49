/*
 * Checks upgrade prices and star checks, number shortening, hex colour parsing, the whitespace and
 * table parsers, seconds-to-clock text and the named event registry. Most checks are direct calls
 * after a fresh launch. Tests that need game state go through Launched, which writes levels and
 * stars straight into GameMain, so no menu clicks are needed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Relaunches first so each test starts from fresh prefs, then overwrites the loaded levels and
    /// stars directly.
    /// </summary>
    private static GameMain Launched(int countLv, int fireLv, int speedLv, int star = 0)
    {
        Game.Launch();
        GameMain main = MonoSingleton<GameMain>.Instance;
        main.ballCountLevel = countLv;
        main.firepowerLevel = fireLv;
        main.ballSpeedLevel = speedLv;
        main.star = star;
        return main;
    }

    [Theory]
    [InlineData(1, 10, 10, 10, 4, 12.5f)]
    [InlineData(3, 30, 30, 70, 6, 12.7f)]
    public void Upgrades_CostsAndLevelsFollowTheFormulas(int lv, int countCost, int fireCost, int speedCost, int count, float speed)
    {
        // All three levels share one value, so each row pins one point per formula: level 3 costs
        // 30, 30 and 70 stars, gives 6 balls and speed 12.7. With the level-2 speed cost of 40
        // seen in ScreenTests, speed cost rises 30 per level, while ball and fire costs rise 10.
        GameMain main = Launched(lv, lv, lv);
        Assert.Equal(countCost, main.UpgradeCountCost());
        Assert.Equal(fireCost, main.UpgradeFireCost());
        Assert.Equal(speedCost, main.UpgradeSpeedCost());
        Assert.Equal(count, main.UpgradeCount());
        Assert.Equal(speed, main.UpgradeSpeed(), 3);
    }

    [Theory]
    [InlineData(1, 20, true)]
    [InlineData(1, 19, false)]
    [InlineData(2, 30, true)]
    [InlineData(2, 29, false)]
    [InlineData(3, 40, true)]
    [InlineData(3, 39, false)]
    public void Upgrades_IsUpgradeWhenStarsReachTheMatchingCost(int upId, int star, bool expected)
    {
        // Costs differ per upgrade: balls 20, fire 30, speed 40.
        GameMain main = Launched(2, 3, 2, star);
        // Upgrade ids 1, 2 and 3 pick balls, fire and speed; stars equal to the cost are enough
        // and one less is not.
        Assert.Equal(expected, main.IsUpgrade(upId));
    }

    [Theory]
    [InlineData(9999, "9999")]
    [InlineData(10000, "10.0k")]
    [InlineData(12345, "12.3k")]
    [InlineData(999999, "999.9k")]
    [InlineData(1000000, "1.0m")]
    [InlineData(2345678, "2.3m")]
    [InlineData(int.MaxValue, "2.1b")]
    public void Settlement_CountShowChangeShortensLargeNumbers(int count, string expected)
    {
        // Below 10000 the number is printed whole; 999999 gives 999.9k rather than 1000.0k, so the
        // decimal is cut, not rounded, and int.MaxValue 2147483647 gives 2.1b.
        Assert.Equal(expected, Launched(1, 1, 1).CountShowChange(count));
    }

    [Theory]
    [InlineData("12AB34", "18,171,52,255")]
    [InlineData("#12AB3480", "18,171,52,128")]
    [InlineData("0xFF0001", "255,0,1,255")]
    public void Skins_HexToColorReadsRgbAndOptionalAlpha(string hex, string expected)
    {
        // For 12AB34, 0x12, 0xAB and 0x34 give 18, 171 and 52, and alpha defaults to 255; a
        // leading # or 0x is skipped, and two more digits (80) set alpha to 128.
        Color32 c = SetColor.HexToColor(hex);
        Assert.Equal(expected, c.r + "," + c.g + "," + c.b + "," + c.a);
    }

    [Fact]
    public void Language_ImportDateSplitsWhitespaceAndKeyValueLines()
    {
        // Runs of spaces and tabs count as one separator and leave no empty fields.
        Assert.Equal(new[] { "a", "b", "c" }, ImportDate.GetstrInString("a  b\t c"));
        // GetDate keeps the first two fields as key and value, drops extra fields and the trailing
        // carriage return, and skips the empty line and the line that begins with a space.
        Dictionary<string, string> d = ImportDate.GetDate(new[] { "k1 v1", "k2\tv2 extra\r", " skipped x", "" });
        Assert.Equal(2, d.Count);
        Assert.Equal("v1", d["k1"]);
        Assert.Equal("v2", d["k2"]);
    }

    [Fact]
    public void Language_GetInfoToltalMapsRowsByIdUpToFirstEmptyLine()
    {
        Game.Launch();
        string[] lines = { "id key text \r", "1 hello Hi \r", "12 bye Bye \r", "", "3 x y \r" };
        // The first line names the columns; row 3, after the empty line, is not read, and each row
        // keeps all three columns, id included, keyed by its parsed id.
        var table = MonoSingleton<GameDateLoad>.Instance.GetInfoToltal(lines[0], lines);
        Assert.Equal(new[] { 1, 12 }, table.Keys);
        Assert.Equal(3, table[12].Count);
        Assert.Equal("bye", table[12]["key"]);
        Assert.Equal("Bye", table[12]["text"]);
    }

    [Theory]
    [InlineData(125, "02:05")]
    [InlineData(6000, "100:00")]
    public void QTool_TranSecTimeToShow(int sec, string expected)
    {
        // 125 s is 2 min 5 s; 6000 s gives 100:00, so minutes are not folded into hours.
        Assert.Equal(expected, QTool.TranSecTimeToShow(sec));
    }

    [Fact]
    public void Events_FourKindsAddRunRemove()
    {
        Game.Launch();
        QEventSingleton ev = Singleton<QEventSingleton>.Instance;
        var got = new List<string>();
        Action none = () => got.Add("none");
        EventHandler handler = (s, e) => got.Add("handler:" + s);
        Action<float> fl = f => got.Add("float:" + f.ToString(CultureInfo.InvariantCulture));
        Action<string> str = s => got.Add("str:" + s);
        ev.AddEvent("t", none);
        ev.AddEvent("t", handler);
        ev.AddEvent("t", fl);
        ev.AddEvent("t", str);
        // Each RunEvent overload fires only the delegates of its own kind, so four runs add
        // exactly one entry each.
        ev.RunEvent("t");
        ev.RunEvent("t", "go", EventArgs.Empty);
        ev.RunEvent("t", 1.5f);
        ev.RunEvent("t", "x");
        Assert.Equal(new[] { "none", "handler:go", "float:1.5", "str:x" }, got);
        ev.RemoveEvent("t", none);
        ev.RemoveEvent("t", handler);
        ev.RemoveEvent("t", fl);
        ev.RemoveEvent("t", str);
        ev.RunEvent("t");
        ev.RunEvent("t", "go", EventArgs.Empty);
        ev.RunEvent("t", 1.5f);
        ev.RunEvent("t", "x");
        // After all four removals no run adds anything, and running a known name with no delegates
        // left logs no error.
        Assert.Equal(4, got.Count);
        Assert.DoesNotContain("Error:", Game.Logs);
    }

    [Fact]
    public void Events_UnknownNameLogsErrorsForEachKind()
    {
        Game.Launch();
        QEventSingleton ev = Singleton<QEventSingleton>.Instance;
        ev.RunEvent("nope");
        ev.RunEvent("nope", null, EventArgs.Empty);
        ev.RunEvent("nope", 1f);
        ev.RunEvent("nope", "x");
        ev.RemoveEvent("nope", () => { });
        ev.RemoveEvent("nope", (EventHandler)((s, e) => { }));
        ev.RemoveEvent("nope", (Action<float>)(f => { }));
        ev.RemoveEvent("nope", (Action<string>)(s => { }));
        string logs = Game.Logs;
        // Splitting on the message and subtracting one counts how often it appears: each of the
        // four run overloads and each of the four remove overloads logs once for an unregistered
        // name.
        Assert.Equal(4, logs.Split("Error: 没有注册过事件：nope,不能运行").Length - 1);
        Assert.Equal(4, logs.Split("Error: 没有注册过事件：nope,不能移除").Length - 1);
    }
}
