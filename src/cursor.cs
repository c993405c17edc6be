/*
 * Counts down the boss hand's time and takes pants for the boss. Each decTime call cuts the time
 * and calls userClick on every pants within one cell of the hand. When the time runs out it
 * restarts and raises one flag: force one time in ten, change otherwise. isChange and isForce
 * report each flag once and then clear it.
 */
using UnityEngine;

/// <summary>
/// The boss's hand (lockon, inside enarea): takes the pants within one grid cell, and on its level's
/// time signals mainMgr to move it.
/// </summary>
public class cursor : MonoBehaviour
{
    float interval = 1.5f;
    float timeleft;
    bool change;
    bool force;

    // レベルが上がるほど速く動く（最短0.3秒）
    public void SetLvInit(int lv)
    {
        // Level 100 gives 1.5 - 0.12 = 1.38 seconds. From level 1000 on, the time stays at the 0.3
        // floor.
        interval = 1.5f - 0.0012f * lv;
        interval = interval < 0.3f ? 0.3f : interval;
    }

    public void CursorInit()
    {
        timeleft = interval;
        change = false;
        force = false;
    }

    public void decTime(float t)
    {
        timeleft -= t;
        // 1マス（エリア幅の1/6）以内のパンツを取る
        float reach = transform.parent.GetComponent<SpriteRenderer>().bounds.size.x / 6;
        foreach (Transform child in transform.parent)
        {
            panel p = child.GetComponent<panel>();
            if (p != null && Mathf.Abs(child.position.x - transform.position.x) <= reach && Mathf.Abs(child.position.y - transform.position.y) <= reach)
            {
                p.userClick();
            }
        }
        if (timeleft <= 0)
        {
            timeleft = interval;
            if (Util.GetPar(10))
            {
                force = true;
            }
            else
            {
                change = true;
            }
        }
    }

    public bool isChange()
    {
        bool b = change;
        change = false;
        return b;
    }

    public bool isForce()
    {
        bool b = force;
        force = false;
        return b;
    }
}
