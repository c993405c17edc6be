/*
 * Runs the ending scene. Update counts frames, enables the next button after 100 frames, and steps
 * a camera shake each frame. Other objects set DoShakeY to start that shake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class endMgr : functions
{
    int counter = 0;

    void Start()
    {
    }


    void Update()
    {
        counter++;

        // This counts frames, not seconds, so the delay depends on frame rate.
        if (counter > 100)
        {
            clicknext.interactable = true;
        }

        DoShake();
    }

    public int DoShakeY;
    public GameObject cameraObj;

    public void DoShake()
    {


        if (DoShakeY < 0)
        {
            return;
        }

        // Values above 60 count down without moving the camera. With 10 the count drops to 9,
        // which is odd, so the camera goes to y -3.6. Then 8 gives y 3.2, and so on.
        DoShakeY--;

        if (DoShakeY > 60)
        {
            return;
        }

        // When 0 drops to -1, the camera is reset once. After that the early return leaves it
        // idle.
        if (DoShakeY < 1)
        {
            cameraObj.transform.localPosition = new Vector3(0, 0, -1);
            return;
        }

        cameraObj.transform.localPosition = new Vector3(0, DoShakeY % 2 == 0 ? 0.4f * DoShakeY : -0.4f * DoShakeY, -1);

    }



    public Button clicknext;
    public Animator staffroll;
    public void playmovie()
    {
        soundController.instance.nsound.Stop();
        soundController.instance.setaudioVolume(0.5f);
        soundController.instance.setaudioClip(4, true);
         staffroll.Play("start");
    }

    public Animator breakanim;
    public void playbreak()
    {
        breakanim.Play("start");
    }

    public void gameclear()
    {
        ps.s_seencount = 3;
        ps.s_enemyLv = 30;
        gotoScene("_camp");
    }
}
