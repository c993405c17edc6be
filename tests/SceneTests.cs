/*
 * Plays the game's scenes through the example's typed commands, each test starting from a fresh
 * first run. Tests choose a path by setting the shared player-state statics in ps before changing
 * scene. They then check the printed lines, the current scene script, UI state and the values
 * written to PlayerPrefs. Fight is the one shared helper: it plays a battle to its end, optionally
 * tapping pants, and gathers the timer sprites and the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// What the game's scenes do, played through the example's commands.
public class SceneTests
{
    readonly Play play = Play.Fresh();

    [Fact]
    public void TitleNameFieldAllowsOnlyAShortPlainName()
    {
        titleMgr title = play.Script<titleMgr>();
        // Each case gives the typed name, the expected alert and whether OK is enabled: empty
        // input disables OK without an alert, a slash and nine characters each raise an alert, and
        // a mix of kana and digits is accepted.
        foreach (var (typed, alert, ok) in new[] { ("", "", false), ("ab/c", "使用できない文字があります", false), ("123456789", "文字数オーバーです", false), ("メイ123", "", true) })
        {
            play.Run("type " + typed, "frames 1");
            Assert.Equal((alert, ok), (title.alert.text, title.okbutton.interactable));
        }
    }

    [Fact]
    public void TitleStartGoesToNameStoryOrCamp()
    {
        titleMgr title = play.Script<titleMgr>();
        // A fresh run has no id yet, so starting opens the name overlay.
        play.Run("press gotonext");
        Assert.True(title.ovl1.gameObject.activeSelf);

        (ps.s_uuid, ps.s_seencount) = ("abcd1234", 1);
        // With an id and a seencount of 1, starting goes to the story and sets s_adv to 1.
        Assert.Contains("scene adv", play.Run("press gotonext"));
        Assert.Equal(1, ps.s_adv);
        Assert.IsType<advMgr>(play.host.script);

        ps.s_seencount = 3;
        // A seencount of 3 sends the same press to the camp.
        Assert.Contains("scene camp", play.Run("scene title", "press gotonext"));
    }

    [Fact]
    public void RegisterGivesAnIdKeepsTheNameAndStartsTheStory()
    {
        ps.s_adv = 2;
        string shown = play.Run("type メイ", "frames 1", "press namesubmit");
        // Registering makes an id of eight lowercase letters or digits and resets s_adv from 2 to
        // 0.
        Assert.Matches("^[0-9a-z]{8}$", ps.s_uuid);
        Assert.Equal(("メイ", 0), (ps.s_uname, ps.s_adv));
        Assert.Contains("scene _adv", shown);
    }

    [Fact]
    public void StoryPlaysScenarioZeroToItsEnd()
    {
        (ps.s_adv, ps.s_seencount, ps.s_enemyLv) = (0, 0, 9);
        play.Run("scene adv");
        advMgr adv = play.Script<advMgr>();
        HashSet<string> seen = new HashSet<string>();
        string last = null;
        // A tap once the text has stood still for longer than the longest wait (70 frames).
        for (int f = 0, still = 0; f < 30000 && play.host.script == adv; f++)
        {
            play.Run("frames 1");
            // Texts are gathered every frame, so partial lines such as the first two asserts show
            // the message being typed out a few characters at a time.
            seen.Add(adv.msgText.text);
            seen.Add(adv.background.sprite?.name);
            seen.Add(adv.character[0].sprite?.name + " in 0");
            still = adv.msgText.text == last ? still + 1 : 0;
            last = adv.msgText.text;
            // Tapping only after 80 still frames means the test never cuts short a timed wait.
            if (still > 80)
            {
                play.Run("press tapScreen");
                still = 0;
            }
        }
        Assert.Contains("アンリ\n「一体", seen);
        Assert.Contains("アンリ\n「一体何", seen);
        Assert.Contains("アンリ\n「一体何が……警備はどうしたのよ！？」", seen);
        Assert.Contains("backgroundSprite[0]", seen);
        Assert.Contains("backgroundSprite[1]", seen);
        Assert.Contains("characterSprite[3] in 0", seen);
        Assert.IsType<howtoMgr>(play.host.script);
        // Finishing scenario zero saves seencount, adv and enemy level all as 1, replacing the
        // enemy level of 9 set above.
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("s_seencount", 0), PlayerPrefs.GetInt("s_adv", 0), PlayerPrefs.GetInt("s_enemyLv", 0)));
    }

    [Fact]
    public void StorySkipLeavesAsTheLastTapWould()
    {
        (ps.s_adv, ps.s_seencount) = (1, 1);
        play.Run("scene adv", "frames 1");
        advMgr adv = play.Script<advMgr>();
        adv.ovl1.gameObject.SetActive(true);
        play.Run("press callSkip");
        Assert.False(adv.ovl1.gameObject.activeSelf);
        // Skipping closes the overlay and reaches the main scene within 125 frames, saving the
        // same 2, 2 and 30 that the last tap of scenario one would.
        Assert.Contains("scene main", play.Run("frames 125"));
        Assert.Equal((2, 2, 30), (PlayerPrefs.GetInt("s_seencount", 0), PlayerPrefs.GetInt("s_adv", 0), PlayerPrefs.GetInt("s_enemyLv", 0)));
    }

    [Fact]
    public void SettingsMusicToggleStopsAndRestartsTheMusic()
    {
        play.Run("scene config", "frames 1");
        configMgr config = play.Script<configMgr>();
        Assert.Contains("music stops", play.Run("press ft_bgm"));
        // Turning the music off saves false and shows the second toggle sprite; turning it on
        // again restarts bgm[2].
        Assert.Equal((false, "toggleImage[1]"), (ps.s_bgm, config.t_bgm.sprite.name));
        Assert.Contains("music plays bgm[2]", play.Run("press ft_bgm"));
        Assert.Equal((true, "toggleImage[0]"), (ps.s_bgm, config.t_bgm.sprite.name));
    }

    [Fact]
    public void HowtoTakesTwoPressesAfterTheFadesThenMain()
    {
        // The script is still the howto one 52 frames after the third press and switches to main
        // within the next 32.
        play.Run("scene howto", "frames 30", "press clicknext", "frames 25", "press clicknext", "frames 55", "press clicknext", "frames 52");
        Assert.IsType<howtoMgr>(play.host.script);
        Assert.Contains("scene main", play.Run("frames 32"));
    }

    // Plays a fight to its end, tapping the player's good pants when told to.
    (mainMgr, HashSet<string>, string) Fight(int seencount, bool tap)
    {
        (ps.s_seencount, ps.s_enemyLv, ps.s_power) = (seencount, 30, 0);
        play.Run("scene main");
        mainMgr main = play.Script<mainMgr>();
        HashSet<string> timer = new HashSet<string>();
        string shown = "";
        // Steps six frames at a time for at most 4260 frames, stopping as soon as the scene script
        // changes.
        for (int f = 0; f < 4260 && play.host.script == main; f += 6)
        {
            // Patterns 0 and 1 are the ones that add to the player's score.
            Transform good = main.myarea.transform.Cast<Transform>().FirstOrDefault(t => t.GetComponent<panel>().pattern < 2);
            if (tap && good != null)
            {
                shown += play.Run("tap " + good.position.x + " " + good.position.y);
            }
            shown += play.Run("frames 6");
            timer.Add(main.time10.sprite?.name + main.time1.sprite?.name);
        }
        return (main, timer, shown);
    }

    [Fact]
    public void BattleStoryAndFreeFights()
    {
        var (main, timer, _) = Fight(1, true);
        // The timer shows both 59 and 30 on the player's digits and at some point switches to the
        // enemy digit sprites.
        Assert.Contains("pNumSprite[5]pNumSprite[9]", timer);
        Assert.Contains("pNumSprite[3]pNumSprite[0]", timer);
        Assert.Contains("eNumSprite[10]eNumSprite[1]", timer);
        Assert.True(mainMgr.mypoint > mainMgr.enpoint && mainMgr.enpoint > 0);
        Assert.Equal("メイ　" + mainMgr.mypoint + "パンツ\n魔王　" + mainMgr.enpoint + "パンツ", main.result1.text);
        Assert.True(main.ovl[1].gameObject.activeSelf);

        // Without taps the story fight is lost and ends in the game-over scene.
        Assert.Contains("scene gameover", Fight(1, false).Item3);

        (main, _, _) = Fight(3, true);
        // Level gain is 50 times the margin over the total, floored at 1; for example, 300 against
        // 100 gives 50 × 200 / 400 = 25.
        int my = mainMgr.mypoint, level = Math.Max(1, (int)(50f * (my - mainMgr.enpoint) / (my + mainMgr.enpoint)));
        Assert.Equal("獲得POWER\n" + Util.numberFormat(my, 1), main.result2.text);
        Assert.Equal("魔王のレベルが\n" + level + "アップした！", main.result3.text);
        // With s_power starting at 0 the saved power equals the points won, the enemy level rises
        // from 30 by the gain, and the first collection entry becomes 1.
        Assert.Equal((my.ToString(), 30 + level, "1"), (PlayerPrefs.GetString("s_power", ""), PlayerPrefs.GetInt("s_enemyLv", 0), PlayerPrefs.GetString("s_collection0", "")));
    }

    [Fact]
    public void PauseFreezesTheFightUntilResumed()
    {
        play.Run("scene main", "frames 400");
        mainMgr main = play.Script<mainMgr>();
        Func<string> state = () => string.Join(" ", main.myarea.transform.Cast<Transform>().Select(t => t.position)) + main.time1.sprite.name;
        string before = state();
        // After 120 frames with the menu open, the pants positions and the timer digit are
        // unchanged.
        play.Run("press showmenu", "frames 120");
        Assert.True(main.ovl[2].gameObject.activeSelf);
        Assert.Equal(before, state());
        play.Run("press hidemenu", "frames 2");
        Assert.False(main.ovl[2].gameObject.activeSelf);
        // Two frames after closing the menu both have moved on.
        Assert.NotEqual(before, state());
    }

    [Fact]
    public void RunAwayOnlyFromAFreeFight()
    {
        ps.s_seencount = 1;
        // In a story fight the runaway button cannot be pressed.
        Assert.Contains("runawaybutton is not pressable", play.Run("scene main", "frames 400", "press runaway"));

        ps.s_seencount = 3;
        string shown = play.Run("scene main", "frames 400", "press showmenu", "press runaway");
        Assert.Contains("banner requested\nscene camp", shown);
        // Leaving a free fight from the menu shows the banner, goes to camp and leaves time
        // running at normal speed.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ContinueAfterTheResult()
    {
        ps.s_seencount = 1;
        // Continuing after the result leads to the story after a story fight, and to the banner
        // and then the camp after a free fight.
        Assert.Contains("scene adv", play.Run("scene main", "frames 1", "press gotonext"));
        ps.s_seencount = 3;
        Assert.Contains("banner requested\nscene _camp", play.Run("scene main", "frames 1", "press gotonext"));
    }

    [Fact]
    public void ConfigShowsThePlayerAndTicksPowerAndSaves()
    {
        (ps.s_uname, ps.s_uuid, ps.s_power) = ("メイ", "abcd1234", 100);
        play.Run("scene config", "frames 1");
        configMgr config = play.Script<configMgr>();
        Assert.Equal(("名前【メイ】", " I D【abcd1234】"), (config.tuname.text, config.tuuid.text));

        long set = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Power grows by one for each second the last access moves on from 5 seconds ago: if it
        // ends 1 second after set, power is 100 + 6 = 106.
        ps.s_lastaccess = set - 5;
        play.Run("frames 61");
        Assert.Equal(105 + ps.s_lastaccess - set, ps.s_power);

        play.Run("frames 7170");
        // Power is not yet saved 7231 frames in but has been saved by frame 7291.
        Assert.Equal("none", PlayerPrefs.GetString("s_power", "none"));
        play.Run("frames 60");
        Assert.Equal(ps.s_power.ToString(), PlayerPrefs.GetString("s_power", "none"));
        Assert.Contains("url http://www.game.example/", play.Run("press link"));
    }

    [Fact]
    public void EndingUnlocksNextShakesPlaysTheMovieAndClears()
    {
        play.Run("scene end", "frames 100");
        Assert.Contains("clicknext is not pressable", play.Run("press gameclear"));
        play.Run("frames 1");
        // Shakes of strength 10 and 30 play different sound effects.
        Assert.Contains("effect se[3]", play.Run("press DoShake 10"));
        Assert.Contains("effect se[4]", play.Run("press DoShake 30"));
        string movie = play.Run("press playmovie");
        Assert.Contains("music plays bgm[4]", movie);
        Assert.Contains("animator staffroll plays start", movie);
        Assert.Contains("scene _camp", play.Run("press gameclear"));
        // Clearing the game goes to the camp with seencount 3 and enemy level 30.
        Assert.Equal((3, 30), (ps.s_seencount, ps.s_enemyLv));
    }

    [Fact]
    public void BenchmarkSpawnsTwelveLabelsOfEitherKind()
    {
        string shown = play.Run("scene benchmark", "frames 1", "look");
        // Twelve TextMeshPro labels by default; setting SpawnType to 1 gives twelve TextMesh
        // labels that use the font's material instead.
        Assert.Equal(12, shown.Split('\n').Count(l => l.EndsWith("label \"@\" (TextMeshPro)")));
        shown = play.Run("scene benchmark", "set SpawnType 1", "frames 1", "look");
        Assert.Equal(12, shown.Split('\n').Count(l => l.EndsWith("label \"@\" (TextMesh, TheFont material)")));
    }
}
