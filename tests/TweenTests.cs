/*
 * Steps the engine frame by frame to check tween timing in three places: the Basics and Sequences
 * components moving transforms, and the block squash and count change that a ball hit causes in
 * the running game. Frames calls Engine.Frame once per frame, with 30 frames counted as 0.5 s.
 * Near accepts positions within 0.05 units.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TweenTests
{
    private static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame();
        }
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.05f, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void Basics_CubesMoveByOffsetAndBackForEver()
    {
        Engine.Reset();
        Transform a = new GameObject("cubeA").transform;
        Transform b = new GameObject("cubeB").transform;
        a.position = new Vector3(1, -1, 0);
        b.position = new Vector3(0, 3, 0);
        Basics basics = new GameObject("basics").AddComponent<Basics>();
        basics.cubeA = a;
        basics.cubeB = b;
        // Share of the offset covered at 0.5 s (still moving) and at 1.25 s (coming back, not restarted).
        Frames(30);
        // (x − 1) / −2 is the share of cube A's −2 x offset covered so far; x = 0 gives 0.5.
        Assert.InRange((a.position.x - 1) / -2, 0.3f, 0.95f);
        Frames(30);
        // After 1 s both cubes sit at start plus (−2, 2, 0), after 2 s back at start and after 3 s
        // at the end again, so the loop yoyos with no end.
        Near(new Vector3(-1, 1, 0), a.position);
        Near(new Vector3(-2, 5, 0), b.position);
        Frames(15);
        Assert.InRange((a.position.x - 1) / -2, 0.6f, 0.99f);
        Frames(45);
        Near(new Vector3(1, -1, 0), a.position);
        Near(new Vector3(0, 3, 0), b.position);
        Frames(60);
        Near(new Vector3(-1, 1, 0), a.position);
        Near(new Vector3(-2, 5, 0), b.position);
    }

    [Fact]
    public void Sequences_UpTurnSquashAndXMoveOverTwoSecondsThenYoyoBack()
    {
        Engine.Reset();
        Transform t = new GameObject("target").transform;
        t.position = new Vector3(1, -1, 0);
        new GameObject("seq").AddComponent<Sequences>().target = t;
        Frames(60);
        // At 1 s the rise to y 2 and the 135° turn are done, x is about halfway, and the squash
        // has not started.
        Assert.InRange(t.position.x, 3.5f, 4.5f);
        Assert.Equal(2, t.position.y, 0.05f);
        Assert.Equal(135, t.eulerAngles.y, 0.5f);
        Assert.Equal(1, t.localScale.y, 0.05f);
        Frames(60);
        Near(new Vector3(5, 2, 0), t.position);
        Assert.Equal(135, t.eulerAngles.y, 0.5f);
        Assert.Equal(0.2f, t.localScale.y, 0.05f);
        // The end pose holds for 4 s, and 2 s after that the position, turn and scale are back at
        // the start pose.
        Frames(240);
        Near(new Vector3(5, 2, 0), t.position);
        Frames(120);
        Near(new Vector3(1, -1, 0), t.position);
        Assert.Equal(0, t.eulerAngles.y, 0.5f);
        Assert.Equal(1, t.localScale.y, 0.05f);
    }

    [Fact]
    public void BallHit_ScoreAtOnceCountAfterSquashAndNoneIfDestroyed()
    {
        Game.Launch();
        Game.Click("imgBg");
        Game.Wait(1);
        GameMain main = MonoSingleton<GameMain>.Instance;
        // One ball, out of the way, is the hitter; no other ball may touch the blocks.
        main.isCreateBall = false;
        GameObject ball = main.ballList.First(x => x != null);
        foreach (GameObject other in main.ballList.Where(x => x != null && x != ball))
        {
            Object.Destroy(other);
        }
        ball.transform.position = new Vector3(1000, 0, 0);
        Frames(2);
        // Only blocks whose count exceeds the firepower are used, so one hit cannot destroy them.
        Block[] blocks = MonoSingleton<CreateCtr>.Instance.transform.Cast<Transform>()
            .SelectMany(row => row.Cast<Transform>())
            .Select(x => x.GetComponent<Block>())
            .Where(x => x != null && x.tag == "Block" && x.Count > main.firepower).ToArray();
        BallCtr ctr = ball.GetComponent<BallCtr>();
        Block block = blocks[0];
        int count = block.Count;
        int score = main.currentScore;
        Vector3 scale = block.transform.localScale;
        int logged = Game.Logs.Length;
        Engine.Call(ctr, "OnCollisionEnter2D", new Collision2D(block.GetComponent<Collider2D>()));
        // Score rises by the firepower at the collision call itself, before any frame runs.
        Assert.Equal(score + main.firepower, main.currentScore);
        Frames(1);
        // One frame later the block is squashed below 97% width but its count is unchanged; the
        // count drops only after two more frames, and the scale is back within five more.
        Assert.Equal(count, block.Count);
        Assert.True(block.transform.localScale.x < scale.x * 0.97f, "no squash: " + block.transform.localScale);
        Frames(2);
        Assert.Equal(count - main.firepower, block.Count);
        Frames(5);
        Assert.Equal(scale.x, block.transform.localScale.x, 0.01f);
        Assert.Equal(scale.y, block.transform.localScale.y, 0.01f);

        Block doomed = blocks[1];
        count = doomed.Count;
        Engine.Call(ctr, "OnCollisionEnter2D", new Collision2D(doomed.GetComponent<Collider2D>()));
        // Destroying the block right after the hit drops the pending count change, and nothing
        // logged since the mark taken before the first hit may contain an error.
        Object.Destroy(doomed.gameObject);
        Frames(5);
        Assert.Equal(count, doomed.Count);
        Assert.DoesNotContain("Error", Game.Logs.Substring(logged));
    }
}
