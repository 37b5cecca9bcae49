/*
 * Plays rounds and checks the game rules: starting a round, aiming, hits and scoring, block
 * rewards and buffs, the fail line, revive, pause, settlement and the row-value maths. The tests
 * drive the game with Game.Click, Game.Wait, Game.Run and Engine.Frame, read the screen through
 * Game.Show and Game.Text, and reach into GameMain (G) and CreateCtr for numbers. StartRound, Fail
 * and Reward put the game into a given state first. The rule tests set GameMain fields such as
 * LineNum, GameStart and maxShootBallCount directly before calling row methods, so their results
 * don't hang on play.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RoundTests
{
    private static GameMain G => MonoSingleton<GameMain>.Instance;

    private static void StartRound()
    {
        Game.Launch();
        // Tapping imgBg on the start panel begins a round; the first test checks that the HUD
        // replaces the start panel.
        Game.Click("imgBg");
    }

    /// <summary>
    /// Counts literal, non-overlapping occurrences; Regex.Escape keeps characters such as [ or (
    /// from acting as pattern syntax.
    /// </summary>
    private static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    /// <summary>
    /// The row with the smallest world y; gridDic must hold at least one row, or First throws.
    /// </summary>
    private static Transform LowestRow() => CreateCtr.Instance.gridDic.Values.OrderBy(t => t.position.y).First();

    private static List<Block> Blocks() => Object.FindObjectsOfType<Block>().ToList();

    private static float TurretZ()
    {
        float z = Object.FindObjectOfType<BatteryCtr>().transform.localEulerAngles.z;
        // localEulerAngles.z runs from 0 to 360, so angles over 180 are shifted down: 350 reads as
        // -10.
        return z > 180 ? z - 360 : z;
    }

    /// <summary>Moves the lowest row onto the fail line and runs frames: the round ends.</summary>
    private static void Fail()
    {
        Transform row = LowestRow();
        // Keeps x and sets y exactly to bottomLimit.y, the line on which the round is expected to
        // end.
        row.position = new Vector3(row.position.x, G.bottomLimit.y, 0);
        Game.Wait(0.1f);
    }

    [Fact]
    public void StartRound_OpensHudWithOpeningRowsAndFires()
    {
        StartRound();
        string show = Game.Show();
        Assert.StartsWith("panel InGameUICtr", show);
        Assert.DoesNotContain("panel StartUICtr", show);
        Assert.Equal("0", Game.Text("txtStar"));
        Assert.Equal("0", Game.Text("txtScore"));
        Assert.Equal("4", Game.Text("txtBallCount"));
        // The panel lines come first, so every row line follows a newline and this counts rows.
        Assert.Equal(3, Count(show, "\nrow "));
        // Opening rows 1 and 2 fill all 7 columns with SumBlockValue / 7 = 14 / 7 = 2.
        Assert.Contains("row 1 y=", show);
        Assert.Matches(@"row 2 y=[-0-9.]+: 2 2 2 2 2 2 2\n", show);
        Game.Wait(0.2f);
        Assert.Contains("balls ", Game.Show());
        // A positive ShootBallCount after 0.2 s shows the turret fires without any input.
        Assert.True(G.ShootBallCount > 0);
    }

    [Fact]
    public void Aim_ArrowShowsWhileHeldAndBallsFollow()
    {
        StartRound();
        Game.Wait(0.5f);
        GameObject arrow = MonoSingleton<ArrowLine>.Instance.gameObject;
        // Press at one point, then hold at another for three frames so the drag registers as
        // aiming.
        Input.SetMouse(new Vector3(360, 300), true);
        Engine.Frame();
        for (int i = 0; i < 3; i++)
        {
            Input.SetMouse(new Vector3(200, 700), true);
            Engine.Frame();
        }
        Assert.True(arrow.activeSelf);
        Assert.True(arrow.transform.Find("arrow_sprite").GetComponent<SpriteRenderer>().size.y > 0);
        float z = TurretZ();
        // Dragging toward smaller x turns the turret to a positive z, within the 85-degree limit.
        Assert.InRange(z, 1f, 85f);
        Input.SetMouse(new Vector3(200, 700), false);
        Engine.Frame();
        Assert.False(arrow.activeSelf);
        // Releasing hides the arrow but leaves the turret, to three decimals, at the angle the aim
        // left it.
        Assert.Equal(z, TurretZ(), 3);
        var seen = new HashSet<GameObject>(G.ballList);
        GameObject fresh = null;
        // Up to 600 frames are allowed for a ball that wasn't in ballList before the release; it
        // must move toward smaller x, matching the aim.
        for (int i = 0; i < 600 && fresh == null; i++)
        {
            Engine.Frame();
            fresh = G.ballList.FirstOrDefault(b => b != null && !seen.Contains(b));
        }
        Assert.NotNull(fresh);
        Assert.True(fresh.GetComponent<Rigidbody2D>().velocity.x < 0);
    }

    [Fact]
    public void Play_HitsScoreBlocksDropBallsRecycleRowsSlide()
    {
        StartRound();
        // Firepower 2, so the score check below expects 2 points per hit.
        G.firepower = 2;
        List<Block> opening = Blocks();
        int total0 = opening.Sum(b => b.Count);
        float row1Y = CreateCtr.Instance.gridDic[1].position.y;
        bool effect = false, recycled = false;
        var balls = new HashSet<GameObject>();
        for (int i = 0; i < 240; i++)
        {
            int shot = G.ShootBallCount;
            Engine.Frame();
            // A fall in ShootBallCount across one frame is taken as a ball coming back.
            recycled |= G.ShootBallCount < shot;
            effect |= Object.FindObjectsOfType<ParticleSystem>().Any(p => p.name.StartsWith("Effect_"));
            balls.UnionWith(G.ballList.Where(b => b != null));
        }
        Assert.True(G.currentScore > 0);
        Assert.True(opening.Sum(b => b.Count) < total0);
        Assert.True(effect);
        Assert.True(recycled);
        // More distinct ball objects over the 240 frames than maxShootBallCount means new balls
        // were made during play.
        Assert.True(balls.Count > G.maxShootBallCount);
        // Each Baseball sound is one hit worth firepower points: 5 sounds at firepower 2 must give
        // a score of 10.
        Assert.Equal(Count(Game.Logs, "Sound: Baseball") * G.firepower, G.currentScore);
        Assert.Equal(G.currentScore.ToString(), Game.Text("txtScore"));
        // LineNum past 3 and row 1 more than a unit lower show that new rows were added and the
        // field slid down.
        Assert.True(G.LineNum > 3);
        Assert.True(CreateCtr.Instance.gridDic[1].position.y < row1Y - 1f);
    }

    private static void Reward(SpecialType st, BuffType buff = BuffType.none, BlockType2 bt = BlockType2.Common)
    {
        // The first common block with a count left; it is given the chosen type, and its count set
        // to 0 makes it pay that reward.
        Block b = Blocks().First(x => x.Count > 0 && x._bt == BlockType2.Common);
        b._st = st;
        b._buff = buff;
        b._bt = bt;
        b.Count = 0;
        // Two frames: the block is gone after the first, so its reward comes once.
        Engine.Frame();
        Engine.Frame();
    }

    [Fact]
    public void Rewards_StarBallBossAndBuffs()
    {
        StartRound();
        Game.Wait(0.1f);
        int star = G.currentStar, balls = G.maxShootBallCount;
        Reward(SpecialType.star);
        Assert.Equal(star + 1, G.currentStar);
        Assert.Equal((star + 1).ToString(), Game.Text("txtStar"));
        Reward(SpecialType.ball);
        Assert.Equal(balls + 1, G.maxShootBallCount);
        Assert.Equal((balls + 1).ToString(), Game.Text("txtBallCount"));
        Assert.Equal(0, Count(Game.Logs, "Vibrate:"));
        star = G.currentStar;
        // A boss block gives three stars and one vibration, while the star and ball rewards above
        // vibrated none.
        Reward(SpecialType.none, bt: BlockType2.Boss);
        Assert.Equal(star + 3, G.currentStar);
        Assert.Equal(1, Count(Game.Logs, "Vibrate:"));
        Reward(SpecialType.buff, BuffType.BuffIce);
        // The ice buff stops the rows: still frozen 7.5 s later, back at 0.3 after 8.2 s, so it
        // lasts somewhere between.
        Assert.Equal(0f, G.blockSetSpeed);
        Assert.Equal(2, Count(Game.Logs, "Vibrate:"));
        string show = Game.Show();
        Assert.Contains("<imgBuffTime> sprite=imgIceTime", show);
        Assert.Contains("<imgBreath> sprite=BLN_0", show);
        Game.Wait(7.5f);
        Assert.Equal(0f, G.blockSetSpeed);
        Game.Wait(0.7f);
        Assert.Equal(0.3f, G.blockSetSpeed);
        float speed = G.ballSpeed;
        Reward(SpecialType.buff, BuffType.BuffSpeed);
        // The speed buff doubles ballSpeed and shows its own timer sprite.
        Assert.Equal(speed * 2, G.ballSpeed);
        Assert.Contains("<imgBuffTime> sprite=imgSpeedTime", Game.Show());
        Game.Wait(4f);
        int fire = G.firepower;
        Reward(SpecialType.buff, BuffType.BuffFirePower);
        Assert.Equal(fire * 2, G.firepower);
        // Taking the fire buff ends the speed buff at once: ballSpeed is back to its old value.
        Assert.Equal(speed, G.ballSpeed);
        Assert.Contains("<imgBreath> sprite=BLN_2", Game.Show());
        // The replaced speed buff's timer would run out here; the fire buff keeps its own 8 s.
        Game.Wait(5f);
        Assert.Equal(fire * 2, G.firepower);
        Game.Wait(3.5f);
        // At 5 s firepower was still doubled; at 5 + 3.5 = 8.5 s it is back to normal.
        Assert.Equal(fire, G.firepower);
    }

    [Fact]
    public void Danger_FailLineShowsNearBottomAndHidesWhenRowGoes()
    {
        StartRound();
        Game.Wait(0.2f);
        Assert.DoesNotContain("<imgFailLine>", Game.Show());
        Transform row = LowestRow();
        // 2.5 steps above the fail line is close enough to show imgFailLine.
        row.position = new Vector3(row.position.x, G.bottomLimit.y + 2.5f * G.stepX, 0);
        Game.Wait(0.1f);
        Assert.Contains("<imgFailLine>", Game.Show());
        foreach (Block b in row.GetComponentsInChildren<Block>())
        {
            b._st = SpecialType.none;
            // Emptying every block with no special reward is expected to remove the whole row, and
            // the line with it.
            b.Count = 0;
        }
        Game.Wait(0.1f);
        // Expected to compare equal to null once the row has been destroyed.
        Assert.True(row == null);
        Assert.DoesNotContain("<imgFailLine>", Game.Show());
    }

    [Fact]
    public void Fail_StopsRoundThenReviveCountdownThenSettlement()
    {
        StartRound();
        Game.Wait(0.3f);
        Fail();
        // Failing vibrates once, clears the balls and stops the rows, which stay put for the next
        // second.
        Assert.Equal(1, Count(Game.Logs, "Vibrate:"));
        Assert.DoesNotContain("balls ", Game.Show());
        Assert.Equal(0f, G.blockSetSpeed);
        float y = LowestRow().position.y;
        Game.Wait(1f);
        Assert.Equal(y, LowestRow().position.y);
        Assert.StartsWith("panel RestarUICtr", Game.Show());
        // The revive panel counts down from 7, one step per second.
        Assert.Equal("7", Game.Text("txtTime"));
        Game.Wait(1f);
        Assert.Equal("6", Game.Text("txtTime"));
        // Watching the ad only sends the Resurrection_life request; with no answer the revive
        // panel stays, and tapping imgBg gives up and goes to settlement with the field cleared.
        Game.Click("btnWatchAd");
        Assert.Contains("Pay_test1(Resurrection_life)", Game.Logs);
        Game.Wait(0.2f);
        Assert.StartsWith("panel RestarUICtr", Game.Show());
        Game.Click("imgBg");
        string show = Game.Show();
        Assert.StartsWith("panel SettlementUICtr", show);
        Assert.DoesNotContain("\nrow ", show);
    }

    [Fact]
    public void Revive_HudBackRowsUpFrozenThenResumeWithBuff()
    {
        StartRound();
        Game.Wait(0.3f);
        Fail();
        Game.Wait(1.1f);
        Assert.StartsWith("panel RestarUICtr", Game.Show());
        float y = LowestRow().position.y;
        // Delivers the Resurrection_life answer to MIManager directly, as the Android side would.
        MonoSingleton<MIManager>.Instance.GetPayMessgae("Resurrection_life");
        Engine.Frame();
        string show = Game.Show();
        Assert.StartsWith("panel InGameUICtr", show);
        Assert.DoesNotContain("panel RestarUICtr", show);
        Assert.Contains("[btnStopBG]", show);
        // Reviving leaves time stopped until btnStopBG is tapped.
        Assert.Equal(0f, Time.timeScale);
        // Revive pushes the rows up five steps, each stepX plus a 0.12 gap: with a stepX of 1,
        // that is 5 × 1.12 = 5.6.
        Assert.Equal(y + 5 * (G.stepX + 0.12f), LowestRow().position.y, 2);
        Game.Click("btnStopBG");
        Assert.Equal(1f, Time.timeScale);
        show = Game.Show();
        Assert.DoesNotContain("[btnStopBG]", show);
        Assert.Contains("<imgBreath> sprite=BLN_", show);
        Game.Wait(0.5f);
        Assert.Contains("balls ", Game.Show());
    }

    [Fact]
    public void Pause_StopsTimeResumesAndMenuClearsRound()
    {
        StartRound();
        Game.Wait(0.3f);
        Game.Click("btnStop");
        Assert.Equal(0f, Time.timeScale);
        // The pause panel is listed first, above the HUD, which stays open beneath it.
        Assert.Matches(@"^panel PauseUICtr\n(.*\n)*panel InGameUICtr", Game.Show());
        float y = LowestRow().position.y;
        Game.Wait(0.5f);
        // Rows don't move while paused.
        Assert.Equal(y, LowestRow().position.y);
        Game.Click("btnNext");
        Assert.Equal(1f, Time.timeScale);
        Assert.StartsWith("panel InGameUICtr", Game.Show());
        Game.Click("btnStop");
        // Going to the menu from pause restores timeScale 1 and clears the rows and balls.
        Game.Click("btnMenu");
        Assert.Equal(1f, Time.timeScale);
        string show = Game.Show();
        Assert.StartsWith("panel StartUICtr", show);
        Assert.DoesNotContain("\nrow ", show);
        Assert.DoesNotContain("balls ", show);
    }

    [Fact]
    public void Settlement_StarsRecordUpgradesShopAndNextRound()
    {
        StartRound();
        Game.Wait(0.3f);
        // With 7 stars banked and 5 earned this round, settlement should bank 12.
        G.star = 7;
        G.currentStar = 5;
        G.currentScore = 50;
        Fail();
        // 9 s outlasts the 7 s revive countdown, so settlement opens without a tap.
        Game.Wait(9f);
        Assert.StartsWith("panel SettlementUICtr", Game.Show());
        Assert.Equal(12, G.star);
        // The score is saved under "score" and shown on the settlement panel.
        Assert.Equal(G.currentScore, PlayerPrefs.GetInt("score"));
        Assert.Equal(G.currentScore.ToString(), Game.Text("txtScore"));
        Assert.NotNull(Game.Text("txtRecord"));
        Assert.Contains("[btnUpCount]\n", Game.Show());
        // txtStar first shows the old 7 with +5 beside it; after 2.5 s it reads 12 and the +5
        // label is gone.
        Assert.Equal("7", Game.Text("txtStar"));
        Assert.Equal("+5", Game.Text("txtCurrentStar"));
        Game.Wait(2.5f);
        Assert.Equal("12", Game.Text("txtStar"));
        Assert.Null(Game.Text("txtCurrentStar"));
        Game.Click("btnUpCount");
        // The upgrade spends 10 stars, 12 - 10 = 2, and raises ballCountLevel to 2.
        Assert.Equal(2, G.star);
        Assert.Equal(2, PlayerPrefs.GetInt("ballCountLevel"));
        Assert.Equal("2", Game.Text("txtStar"));
        // Greyed means btnUpFire's Image has a material set, which it has with only 2 stars left.
        Assert.Contains("[btnUpFire] (greyed)", Game.Show());
        Game.Click("btnWatchAd");
        Assert.Contains("Pay_test1(attribute_double)", Game.Logs);
        Game.Click("btnBuyStar1");
        Assert.StartsWith("panel ShopUICtr", Game.Show());
        // The first imgBg tap closes the shop, the second the settlement panel, back to the start
        // panel.
        Game.Click("imgBg");
        Game.Click("imgBg");
        Assert.StartsWith("panel StartUICtr", Game.Show());
        // A new round starts with score and round stars at 0 and three rows again.
        Game.Click("imgBg");
        string show = Game.Show();
        Assert.Equal(3, Count(show, "\nrow "));
        Assert.Equal("0", Game.Text("txtScore"));
        Assert.Equal("0", Game.Text("txtStar"));
        // The gold_double answer doubles the stars a round gives: 5 earned shows +10, and the bank
        // goes from 2 to 12.
        MonoSingleton<MIManager>.Instance.GetPayMessgae("gold_double");
        G.currentStar = 5;
        Fail();
        Game.Wait(1.1f);
        Game.Click("imgBg");
        Assert.Equal(12, G.star);
        Assert.Null(Game.Text("txtRecord"));
        Assert.Equal("+10", Game.Text("txtCurrentStar"));
    }

    [Fact]
    public void Rules_AllotBlockValue_PartsArePositiveAndAddUpToRowValue()
    {
        Game.Launch();
        // GameStart false makes SumBlockValue use the KValue rule rather than the opening rows.
        G.GameStart = false;
        G.LineNum = 5;
        G.maxShootBallCount = 4;
        MethodInfo allot = typeof(CreateCtr).GetMethod("AllotBlockValue", BindingFlags.NonPublic | BindingFlags.Instance);
        var parts = (List<int>)typeof(CreateCtr).GetField("ValueList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CreateCtr.Instance);
        foreach (int n in new[] { 2, 4, 7 })
        {
            // Cut points often repeat on a small row value; each repeat must be drawn again.
            for (int k = 0; k < 20; k++)
            {
                // ValueList is read after each call: it must hold n parts, none of them zero, that
                // add up to SumBlockValue.
                allot.Invoke(CreateCtr.Instance, new object[] { n });
                Assert.Equal(n, parts.Count);
                Assert.Equal(G.SumBlockValue(), parts.Sum());
                Assert.DoesNotContain(0, parts);
            }
        }
    }

    [Fact]
    public void Rules_BossRow_LeavesHoleAndIsWorthTwoRows()
    {
        Game.Launch();
        G.maxShootBallCount = 4;
        G.GameStart = false;
        G.isCreateGrid = true;
        G.LineNum = 11;
        CreateCtr.Instance.CreateLine();
        // CreateLine adds row 12, which holds the boss.
        Assert.Equal(12, G.LineNum);
        List<Block> row = CreateCtr.Instance.gridDic[12].GetComponentsInChildren<Block>().ToList();
        Block boss = Assert.Single(row, b => b.tag == "Boss");
        Assert.Equal(BlockType2.Boss, boss._bt);
        // The boss is worth two rows, is two steps wide, and no other block sits within stepX of
        // its centre on both axes.
        Assert.Equal(2 * G.SumBlockValue(), boss.Count);
        Assert.Equal(2 * G.stepX, boss.transform.localScale.x, 3);
        Vector3 c = boss.transform.localPosition;
        foreach (Block b in row.Where(b => b != boss))
        {
            Vector3 p = b.transform.localPosition;
            bool overlaps = System.Math.Abs(p.x - c.x) < G.stepX && System.Math.Abs(p.y - c.y) < G.stepX;
            Assert.False(overlaps);
        }
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(9, 0)]
    [InlineData(10, 1)]
    [InlineData(19, 1)]
    [InlineData(20, 2)]
    [InlineData(34, 2)]
    [InlineData(35, 3)]
    [InlineData(49, 3)]
    [InlineData(50, 4)]
    [InlineData(100, 4)]
    public void Rules_BlockColour_BandsByShareOfRowValue(int count, int band)
    {
        Game.Launch();
        var colors = new List<Color> { Color.red, Color.green, Color.blue, Color.yellow, Color.white };
        Block b = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Blocks/Cube")).GetComponent<Block>();
        b.Count = count;
        // The band follows the count's share of 100: below 10 gives 0, 10 to 19 gives 1, 20 to 34
        // gives 2, 35 to 49 gives 3, and 50 or more gives 4, so 34 is band 2.
        b.SetColors(colors, 100, 0);
        Assert.Equal(colors[band], b.Color);
    }

    [Fact]
    public void Rules_SumBlockValue_OpeningRowsAndKValueRows()
    {
        Game.Launch();
        G.maxShootBallCount = 6;
        G.firepower = 2;
        G.GameStart = true;
        G.LineNum = 1;
        // Opening rows with 6 balls and firepower 2 are worth 28 for row 1 and 35 for row 2.
        Assert.Equal(28, G.SumBlockValue());
        G.LineNum = 2;
        Assert.Equal(35, G.SumBlockValue());
        var k = (float[])typeof(GameMain).GetField("KValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(G);
        G.GameStart = false;
        for (int line = 1; line <= 12; line++)
        {
            G.LineNum = line;
            // Later rows take NumCount times that row's KValue, truncated: with a NumCount of 20,
            // row 3 gives 20 × 0.45 = 9.
            Assert.Equal((int)(G.NumCount() * k[line - 1]), G.SumBlockValue());
        }
    }

    [Theory]
    [InlineData(0, 0, 1)]
    [InlineData(720, 0, -1)]
    public void Rules_Turret_TurnsTowardDragWithin85Degrees(int x, int y, int side)
    {
        StartRound();
        Game.Wait(0.3f);
        // Dragging from (360, 300) to x 0 should give a positive z, and to x 720 a negative one;
        // either way between 1 and 85 degrees.
        Game.Run("drag 360 300 " + x + " " + y);
        float z = TurretZ();
        Assert.InRange(z * side, 1f, 85f);
    }
}
