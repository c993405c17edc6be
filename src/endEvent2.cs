/*
 * Plays sound 3 for shakes under 20 and sound 4 otherwise, then starts endMgr's shake.
 */
using UnityEngine;

public class endEvent2 : MonoBehaviour
{

    public endMgr maintl;

    public void DoShake(int i)
    {
        if (i < 20)
        {
            maintl.g_playSe(3);
        }
        else
        {
            maintl.g_playSe(4);
        }

        maintl.DoShakeY = i;


    }
}
