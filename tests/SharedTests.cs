/*
 * Checks the shared helpers in functions and Util, each test taking a functions script from a
 * fresh first run. addpower is checked for each result kind, and lastaccess for how it measures
 * whole seconds since the stored time. A save followed by a load must give every stored player
 * value back, and numberFormat is checked against the Japanese large-number units.
 */
using System;
using UnityEngine;
using Xunit;

public class SharedTests
{
    [Fact]
    public void AddpowerGivesWinsLossesAndWaiting()
    {
        functions f = Play.Fresh().Script<functions>();
        ps.p_wait = 7;
        // A win pays the full 240 and result 1 pays half; result 3 ignores the amount and returns
        // the waiting power p_wait.
        Assert.Equal(240, f.addpower(0, 240));
        Assert.Equal(120, f.addpower(1, 240));
        Assert.Equal(7, f.addpower(3));
    }

    [Fact]
    public void LastaccessCountsWholeSecondsSinceTheLast()
    {
        functions f = Play.Fresh().Script<functions>();
        ps.s_lastaccess = 0;
        long before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        f.lastaccess();
        // A stored time of 0 counts as no earlier visit, so no waiting power is given, and the
        // time is set to now.
        Assert.Equal(0, ps.p_wait);
        Assert.InRange(ps.s_lastaccess, before, before + 1);

        ps.s_lastaccess -= 30;
        f.lastaccess();
        // Moving the last access 30 seconds back gives 30 seconds, or 31 if a second boundary
        // passes during the call.
        Assert.InRange(ps.p_wait, 30, 31);

        ps.s_lastaccess += 100;
        f.lastaccess();
        // A last access in the future gives 0 rather than a negative wait.
        Assert.Equal(0, ps.p_wait);
    }

    [Fact]
    public void SaveThenLoadGivesEverySavedValueBack()
    {
        functions f = Play.Fresh().Script<functions>();
        Assert.Equal(("", "", 0, 0, 1, 0L, 0L, 0L), (ps.s_uuid, ps.s_uname, ps.s_adv, ps.s_seencount, ps.s_enemyLv, ps.s_power, ps.s_score, ps.s_collection[2] + 0L));
        Assert.True(ps.s_bgm && ps.s_se && ps.s_effect);

        (ps.s_uuid, ps.s_uname, ps.s_adv, ps.s_seencount, ps.s_enemyLv) = ("ab12cd34", "メイ", 2, 3, 250);
        (ps.s_bgm, ps.s_se, ps.s_effect) = (false, false, false);
        (ps.s_power, ps.s_score, ps.s_lastaccess) = (123456789012L, 99L, 1700000000L);
        // The top bit of 0x80000000 must survive the save, as must a power above the int range.
        ps.s_collection = new uint[] { 1, 0x80000000, 5 };
        f.s_save(false);
        // Every value is overwritten before loading, so the asserts below can only pass if load
        // restored them.
        ps.s_uuid = ps.s_uname = "";
        ps.s_adv = ps.s_seencount = ps.s_enemyLv = 0;
        ps.s_bgm = ps.s_se = ps.s_effect = true;
        ps.s_power = ps.s_score = ps.s_lastaccess = 0;
        ps.s_collection = new uint[3];
        f.s_load();

        Assert.Equal(("ab12cd34", "メイ", 2, 3, 250), (ps.s_uuid, ps.s_uname, ps.s_adv, ps.s_seencount, ps.s_enemyLv));
        Assert.False(ps.s_bgm || ps.s_se || ps.s_effect);
        Assert.Equal((123456789012L, 99L, 1700000000L), (ps.s_power, ps.s_score, ps.s_lastaccess));
        Assert.Equal(new uint[] { 1, 0x80000000, 5 }, ps.s_collection);
    }

    [Fact]
    public void NumberFormatUsesJapaneseUnits()
    {
        Assert.Equal("240", Util.numberFormat(240, 1));
        Assert.Equal("9999", Util.numberFormat(9999, 1));
        // The second argument is the count of decimals: 123456 is 12.3456 in units of 万, shown as
        // 12.3.
        Assert.Equal("12.3万", Util.numberFormat(123456, 1));
        Assert.Equal("1.23億", Util.numberFormat(123456789, 2));
        Assert.Equal("5.0兆", Util.numberFormat(5000000000000, 1));
        // 99.9999… in units of 京 is cut to 99.9 rather than rounded up to 100.0.
        Assert.Equal("99.9京", Util.numberFormat(999999999999999999, 1));
    }
}
