/*
 * Tests that drive the battle scene with mainMgr's own updates switched off, so only the code each
 * test calls changes the shared static scores and flags. The constructor starts a fresh game,
 * enters the main scene, takes its script and disables it. Pants spawns a prefab by pattern under
 * the player's or the enemy's field. Event reads private static fields of mainMgr through
 * reflection, so the tests can see which event a pickup queued.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// Fields and pants as the battle scene makes them; mainMgr itself is held still.
public class BattleTests
{
    readonly Play play = Play.Fresh();
    readonly mainMgr main;

    public BattleTests()
    {
        play.Run("scene main");
        main = play.Script<mainMgr>();
        main.enabled = false;
    }

    GameObject Pants(int pattern, SpriteRenderer area, float x, float y)
    {
        // Setting the parent afterwards keeps the world position, so x and y are world
        // coordinates, not offsets inside the field.
        GameObject pants = Object.Instantiate(main.pantsPrefab[pattern], new Vector3(x, y, 0), Quaternion.identity);
        pants.transform.parent = area.transform;
        return pants;
    }

    static object Event(string name)
    {
        return typeof(mainMgr).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    [Fact]
    public void EachPickupScoresForTheFieldItWasTakenFrom()
    {
        // Score change for each pattern, indexed by pattern: on the player's field, pattern 1
        // takes mypoint from 10 to 15, and on the enemy's field the same amount goes to enpoint
        // instead.
        int[] points = { 1, 5, -3, -5 };
        foreach (bool mine in new[] { true, false })
        {
            for (int pattern = 0; pattern < 4; pattern++)
            {
                (mainMgr.mypoint, mainMgr.enpoint, mainMgr.pplayse, mainMgr.DoShakeY) = (10, 10, 0, -1);
                // Cleared so that the check below sees only the event queued by this pickup.
                typeof(mainMgr).GetField("doEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
                GameObject pants = Pants(pattern, mine ? main.myarea : main.enarea, 0, mine ? 0 : 300);
                pants.GetComponent<panel>().userClick();

                Assert.Equal(mine ? 10 + points[pattern] : 10, mainMgr.mypoint);
                Assert.Equal(mine ? 10 : 10 + points[pattern], mainMgr.enpoint);
                // Only the player's own pickups set pplayse, to 4 plus the pattern, for example 6
                // for pattern 2.
                Assert.Equal(mine ? 4 + pattern : 0, mainMgr.pplayse);
                // Only the player's pickups of the two negative patterns set a shake of 10.
                Assert.Equal(mine && pattern >= 2 ? 10 : -1, mainMgr.DoShakeY);
                Assert.Equal(pattern == 3, (bool)Event("doEvent"));
                if (pattern == 3)
                {
                    // Pattern 3 also records event id 7, its pattern 2 and the side the pickup
                    // came from.
                    Assert.Equal((7, 2, mine), ((int)Event("doEventId"), (int)Event("doEventPattern"), (bool)Event("doEventIsmine")));
                }
                // A destroyed GameObject compares as false, so this shows the pickup removed the
                // pants.
                Assert.False(pants);
            }
        }
    }

    [Fact]
    public void PantsFallWhilePlayRunsAndGoOnceOutOfTheirField()
    {
        GameObject inside = Pants(0, main.myarea, 10, 0);
        GameObject outside = Pants(0, main.myarea, 10, 81);
        // A push at 270 degrees is straight down, which is why x stays at 10 below.
        inside.GetComponent<panel>().push(270, 60);
        mainMgr.timeStop = false;
        play.Run("frames 30");
        Assert.False(outside);
        // While timeStop is false the pants don't move, although the one outside its field has
        // already been removed.
        Assert.Equal(0, inside.transform.position.y);

        mainMgr.timeStop = true;
        play.Run("frames 30");
        // With timeStop true the pants fall 30 units in 30 frames.
        Assert.Equal(-30, inside.transform.position.y, 3);
        Assert.Equal(10, inside.transform.position.x, 3);
        play.Run("frames 60");
        Assert.False(inside);
    }

    [Fact]
    public void TheCursorTakesWhatIsInReachAndSignalsOnItsLevelsTime()
    {
        // Near is off by 14 on both axes and is taken, while far is off by 16 on x only and is
        // left, even though near's straight-line distance of about 19.8 is the larger.
        main.srcur.transform.position = new Vector3(0, 300, 300);
        GameObject near = Pants(1, main.enarea, 14, 286);
        GameObject far = Pants(1, main.enarea, 16, 300);
        mainMgr.enpoint = 0;
        main.cur.SetLvInit(500);
        main.cur.CursorInit();
        // At level 500, 0.8 seconds is not yet enough to raise a signal.
        main.cur.decTime(0.8f);
        play.Run("frames 1");
        Assert.False(near);
        Assert.True(far);
        Assert.Equal(5, mainMgr.enpoint);
        Assert.False(main.cur.isChange() || main.cur.isForce());

        main.cur.decTime(0.2f);
        // After 1.0 seconds in all, exactly one of the two signals is up, and asking again shows
        // it has been cleared.
        Assert.True(main.cur.isChange() ^ main.cur.isForce());
        Assert.False(main.cur.isChange() || main.cur.isForce());

        main.cur.SetLvInit(2000);
        main.cur.CursorInit();
        // At level 2000 the signal comes between 0.29 and 0.31 seconds, much sooner than at level
        // 500.
        main.cur.decTime(0.29f);
        Assert.False(main.cur.isChange() || main.cur.isForce());
        main.cur.decTime(0.02f);
        Assert.True(main.cur.isChange() || main.cur.isForce());
    }
}
