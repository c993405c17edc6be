/*
 * Runs a click-driven how-to screen: the button image fades out, a click fades out the first page,
 * and a second click fades the button back in, then loads the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class howtoMgr : functions
{
    int step = 0;
    bool canclick = false;
    bool gotomain = false;
    Color decc;

    public Image button;
    public Image howto1;
    public Image howto2;

    void Start()
    {
        // Alpha changes by 0.02 per frame, so a full fade takes 50 frames.
        decc = new Color(0, 0, 0, 0.02f);
    }

    void Update()
    {
        if (gotomain)
            return;

        if (step == 0 && button.color.a > 0)
        {
            button.color -= decc;
        }
        else if (step == 0 && button.color.a <= 0)
        {
            canclick = true;
        }

        if (step == 1 && howto1.color.a > 0)
        {
            howto1.color -= decc;
        }
        else if (step == 1 && howto1.color.a <= 0)
        {
            canclick = true;
        }

        if (step == 2 && button.color.a < 1)
        {
            button.color += decc;
        }
        else if (step == 2 && button.color.a >= 1)
        {
            // Set first so Update returns early and the scene load starts only once.
            gotomain = true;
            StartCoroutine(gotoScene("main", 0.5f));
        }
    }

    public void clicknext()
    {
        if (canclick)
        {
            step++;
            // Blocks clicks until this step's fade finishes.
            canclick = false;
        }
    }
}
