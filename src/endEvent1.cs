/*
 * Passes playbreak calls on to the assigned endMgr.
 */
using UnityEngine;

public class endEvent1 : MonoBehaviour
{

    public endMgr maintl;

    public void playbreak()
    {
        maintl.playbreak();
    }
}
