/*
 * Runs one timed match scene: a countdown, sixty seconds of play in which objects are spawned into
 * the player's area and the enemy's area, and then a result screen. Start picks the opponent index
 * maohid, sets up the cursor, the UI and the audio, and queues the opening effect. Update then
 * moves gameflg from 0 (countdown) to 1 (play) to 2 (ended). While timeStop is true, each frame
 * forwards clicks, counts down the limit, redraws the scores, and spawns objects through
 * putObjectController, whose coroutines create prefabs after a delay. Static fields and setEvent
 * let other scripts feed scores, sounds, shakes and spawns back into this loop, and the finish
 * step writes results into ps.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class mainMgr : functions
{
    /// <summary>
    /// Enemy score, static so other scripts can change it. Start resets it to 0 and Update clamps
    /// it at 0 each playing frame.
    /// </summary>
    public static int enpoint = 0;
    /// <summary>
    /// Seconds left in play. It only decreases while timeStop is true, and putObject also uses it
    /// for depth (z = 300 - limittime), so objects spawned later get a larger z.
    /// </summary>
    float limittime = 60;
    /// <summary>
    /// Countdown before play, set to 5.5 in Start. Update subtracts frame time from it while
    /// gameflg is 0.
    /// </summary>
    float starttime;
    /// <summary>
    /// Match state: 0 is the countdown, 1 is play and 2 is ended. Update only ever moves it
    /// forward.
    /// </summary>
    int gameflg;
    /// <summary>
    /// Seconds until the next spawn in the player's area. As a field it starts at 0, so the first
    /// playing frame spawns at once.
    /// </summary>
    float ptimeleft;
    float etimeleft;
    /// <summary>
    /// Added to the good-event roll in setAddEvent. Each missed second adds one to it, and a hit
    /// sets it to 5.
    /// </summary>
    public static int goodflg;
    /// <summary>
    /// Same counter for the bad-event roll, but it is added at half weight.
    /// </summary>
    public static int badflg;
    /// <summary>
    /// Sound index requested by other scripts. Update plays it and resets it to 0, so 0 means no
    /// request and clip 0 can't be requested this way.
    /// </summary>
    public static int pplayse;
    /// <summary>
    /// Two whole seconds of remaining time at which setLimitTime fires the id 7 and id 9 bursts.
    /// </summary>
    int[] confirm = new int[2];
    /// <summary>
    /// Opponent index. Modulo 5 selects the sprite, mask and name2 entry; division by 5 selects the
    /// name1 entry and the texture.
    /// </summary>
    int maohid;
    int renemyboost;
    /// <summary>
    /// Remaining shake frames for DoShake, with -1 meaning idle. Other scripts set it.
    /// </summary>
    public static int DoShakeY = -1;
    /// <summary>
    /// One-slot spawn request filled by setEvent and consumed on the next playing frame. A second
    /// request made before that overwrites the first.
    /// </summary>
    static bool doEvent = false;
    static int doEventId;
    static int doEventPattern;
    static bool doEventIsmine;
    /// <summary>
    /// True while play is running, despite the name. Update's play block runs only while it is set,
    /// and showmenu clears it.
    /// </summary>
    public static bool timeStop = false;
    // キャンバス
    public RectTransform[] ovl;
    //
    GameObject pantsObj;
    /// <summary>
    /// Indexed by the pattern passed to putObject. Patterns 0 through 3 are used in this class.
    /// </summary>
    public GameObject[] pantsPrefab;
    public GameObject[] mefPrefab;
    public GameObject[] gameStepPrefab;
    // エリア
    public SpriteRenderer myarea;
    /// <summary>
    /// Parent for magic circles spawned on the player's side with isrev set.
    /// </summary>
    public RectTransform myarearev;
    public SpriteRenderer enarea;
    public RectTransform myareaStep;
    public RectTransform enareaStep;
    // カーソル
    public SpriteRenderer srcur;
    public cursor cur;
    public Text mypointText;
    public Text enpointText;
    public Slider vspointSlider;
    /// <summary>
    /// Last whole second drawn, so setLimitTime only acts when the truncated time changes.
    /// </summary>
    int i_limittime;
    public Image time10;
    public Image time1;
    /// <summary>
    /// Needs eleven entries: digits 0–9 plus index 10, which is shown as the tens digit when the
    /// percentage is below 10.
    /// </summary>
    public Sprite[] pNumSprite;
    public Sprite[] eNumSprite;

    /// <summary>
    /// Last drawn percentages, used so setVsPointPar only swaps sprites when a truncated value
    /// changes.
    /// </summary>
    int i_ppar;
    int i_epar;
    public Image ppar10;
    public Image ppar1;
    public Image epar10;
    public Image epar1;
    public RectTransform pparbox;
    public RectTransform eparbox;

    public GameObject cameraObj;
    public AudioSource playse;
    public AudioClip[] se;
    public Text result1;
    public Text result2;
    public Text result3;
    public Text starttext;
    public Text starttext2;
    string[] maohtext = { "フワァーーーーーッ\nハッハッハッハ！", "パンツは我が輩の\nジャスティィーース！", "どうした？\nお主の力はそれまでか？" };
    public Image maohimage;
    public Image maohtexture;
    public Sprite[] maohSprite;
    public Sprite[] maohtextureSprite;
    public Material[] maohmaskSprite;
    public Image eniconimage;
    public Image enicontexture;
    public Material[] eniconmaskSprite;
    public Button menubutton;
    public Button runawaybutton;
    public Image t_bgm;
    public Image t_se;
    public Image t_effect;
    public Sprite[] toggleImage;
    public SpriteRenderer bgimage;
    public Sprite s2bgimage;

    void Awake()
    {
        // DoShake counts frames, not seconds, so the length of a shake depends on this frame rate.
        Application.targetFrameRate = 60;
    }
    // ゲーム開始時呼出
    void Start()
    {
        // Replaces whatever AudioSource was assigned to playse with a new component on this
        // object.
        playse = gameObject.AddComponent<AudioSource>();
        /** サウンド */
        soundController.instance.setaudioVolume(0.5f);
        soundController.instance.setaudioClip(0, false);
        // Background music only starts when the saved toggle is on.
        if (ps.s_bgm)
        {
            soundController.instance.nsound.Play();
        }

        // These are statics and outlive the scene, so they have to be reset for each match.
        mypoint = 0;
        enpoint = 0;
        timeStop = false;
        limittime = 60;

        // Seen counts 0 and 1 always fight opponent 0. Count 2 fights opponent 3 with the
        // alternate background. Higher counts draw from lottery.
        if (ps.s_seencount < 2)
        {
            maohid = 0;
        }
        else if (ps.s_seencount == 2)
        {
            maohid = 3;
            bgimage.sprite = s2bgimage;
        }
        else
        {
            maohid = lottery();
        }
        // みんなの応援でエネミーレベル下降
        renemyboost = maohid * 3 - ps.p_maousupp;
        renemyboost = renemyboost < 0 ? 0 : renemyboost;

        // カーソル
        cur.SetLvInit(ps.s_enemyLv + renemyboost);
        cur.CursorInit();

        // Play starts 5.5 seconds from now, and the opening effect is queued at 2.5 seconds.
        starttime = 5.5f;
        gameflg = 0;

        // Example: maohid 7 uses name2[2] and name1[1]. maohid 5 has 5 % 5 == 0, so it takes the
        // fixed prefix with name1[1].
        starttext.text = (maohid % 5 == 0 ? "普通の" : galleryMgr.name2[maohid % 5]) + " " + galleryMgr.name1[maohid / 5] + "魔王\nがおそいかかってきた！";
        starttext2.text = maohtext[Random.Range(0, maohtext.Length)];
        maohimage.sprite = maohSprite[maohid % 5];
        eniconimage.sprite = maohSprite[maohid % 5];
        // Opponents below 5 show no texture overlay. Others take the texture from maohid / 5 and
        // the mask material from maohid % 5.
        if (maohid < 5)
        {
            maohtexture.enabled = false;
            enicontexture.enabled = false;
        }
        else
        {
            maohtexture.sprite = maohtextureSprite[maohid / 5];
            maohtexture.material = maohmaskSprite[maohid % 5];
            enicontexture.sprite = maohtextureSprite[maohid / 5];
            enicontexture.material = eniconmaskSprite[maohid % 5];
        }
        if (ps.s_seencount < 3)
        {
            runawaybutton.interactable = false;
        }
        // 確定追加計画
        confirm[0] = Random.Range(5, 15);
        confirm[1] = Random.Range(20, 30);
        // 開始演出
        StartCoroutine(putGameStepEffect(0, 2.5f));
    }

    // 魔王抽選
    int lottery()
    {
        // minlevel thresholds decide how many variants (the ones place) are open, and hitolevel
        // thresholds decide how many families (steps of 5) are open.
        int[] minlevel = { 0, 50, 100, 200, 400 };
        int[] hitolevel = { 0, 50, 100, 150, 180, 210, 240, 270, 320, 370, 420, 470, 520, 580, 650, 730, 800, 850 };

        // レアかどうか 0
        if (Util.GetPar(20 * ps.p_raremaoh / 100))
        {
            // Up to five draws are made, preferring an opponent whose collection bit is not yet
            // set. If the first roll fails, the result is 0.
            for (int i = 0; i < 5; i++)
            {
                int cap1 = 0;
                int cap2 = 0;
                for (int n = 0; n < minlevel.Length; n++)
                {
                    if (minlevel[n] <= ps.s_enemyLv)
                    {
                        cap1++;
                    }
                }
                for (int n = 0; n < hitolevel.Length; n++)
                {
                    if (hitolevel[n] <= ps.s_enemyLv)
                    {
                        cap2++;
                    }
                }
                // Example: at s_enemyLv 120 three entries of each table are at or below it, so cap
                // is one of 0, 1, 2, 5, 6, 7, 10, 11, 12. The largest possible value is 4 + 17 * 5
                // = 89.
                int cap = Random.Range(0, cap1) + Random.Range(0, cap2) * 5;
                // 未遭遇ならok 五回目は遭遇済みでも採用
                if (((ps.s_collection[cap / 32] >> (cap % 32)) & 1) != 1 || i > 3)
                {
                    return cap;
                }
            }
        }
        return 0;
    }


    // ゲーム更新時呼出
    void Update()
    {
        // Once the countdown goes below zero, play begins and the menu button is enabled.
        if (gameflg == 0 && starttime < 0)
        {
            // ゲーム開始
            timeStop = true;
            menubutton.interactable = true;
            gameflg = 1;
        }
        else if (gameflg == 0)
        {
            starttime -= Time.deltaTime;
        }

        // When time runs out, the time-up effect shows at once, the win or lose effect after 2
        // seconds, and the finish step after 4.5 seconds. A tie counts as the player's win.
        if (gameflg == 1 && (limittime <= 0))
        {
            // ゲーム終了判定
            timeStop = false;
            menubutton.interactable = false;
            gameflg = 2;
            StartCoroutine(putGameStepEffect(1, 0f));
            soundController.instance.setaudioVolume(0.3f);
            // 魔王負時
            if (mypoint >= enpoint)
            {
                StartCoroutine(putGameStepEffect(2, 2f));
            }
            else
            {
                StartCoroutine(putGameStepEffect(3, 2f));
            }
            StartCoroutine(putGameStepEffect(4, 4.5f));
        }

        //ゲーム時は動作させる
        if (timeStop)
        {
            // クリック
            if (Input.GetMouseButtonDown(0))
            {
                // The first 2D collider under the pointer gets userClick on its panel component.
                Ray touchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit2D hit2d = Physics2D.Raycast(touchRay.origin, touchRay.direction);

                // タッチしたオブジェクト
                if (hit2d.collider)
                {
                    hit2d.collider.gameObject.GetComponent<panel>().userClick();
                }
            }

            // 自動カウント
            cur.decTime(Time.deltaTime);

            // 制限時間自動減少
            limittime -= Time.deltaTime;
            // ポイント計算
            mypoint = mypoint < 0 ? 0 : mypoint;
            enpoint = enpoint < 0 ? 0 : enpoint;
            // ポイント表示
            mypointText.text = "" + mypoint;
            enpointText.text = "" + enpoint;
            // Equal scores, including 0–0, sit at 50; otherwise the value spans 10–90. Example: 30
            // vs 10 gives 10 + 80 * 30 / 40 = 70.
            vspointSlider.value = mypoint == enpoint ? 50f : 10f + 80f * mypoint / (mypoint + enpoint);
            setVsPointPar(mypoint, enpoint);
            // 制限時間表示
            setLimitTime(limittime);
            // 自動生成
            ptimeleft -= Time.deltaTime;
            etimeleft -= Time.deltaTime;
            // Three separate rolls of 7 choose a row (4), diagonal (5) or corner (6) spawn before
            // the plain one. Each interval is divided by p_pantsplus and multiplied by 100, so
            // p_pantsplus 100 gives 0.6 s between plain spawns and 200 gives 0.3 s.
            if (ptimeleft <= 0)
            {
                if (Util.GetPar(7))
                {
                    ptimeleft = 2.2f / ps.p_pantsplus * 100;
                    putObjectController(4, 0, true);
                }
                else if (Util.GetPar(7))
                {
                    ptimeleft = 1.8f / ps.p_pantsplus * 100;
                    putObjectController(5, 0, true);
                }
                else if (Util.GetPar(7))
                {
                    ptimeleft = 1.8f / ps.p_pantsplus * 100;
                    putObjectController(6, 0, true);
                }
                else
                {
                    ptimeleft = 0.6f / ps.p_pantsplus * 100;
                    putObjectController(0, 0, true);
                }
            }
            // Enemy intervals shrink with s_enemyLv instead. At level 999 the plain interval is
            // 0.5 - 0.44955 = 0.05045 s and the pattern interval is about 0.1011 s.
            if (etimeleft <= 0)
            {
                if (Util.GetPar(8))
                {
                    etimeleft = 1.2f - 0.0011f * ps.s_enemyLv;
                    putObjectController(4, 0, false);
                }
                else if (Util.GetPar(8))
                {
                    etimeleft = 1.2f - 0.0011f * ps.s_enemyLv;
                    putObjectController(5, 0, false);
                }
                else if (Util.GetPar(8))
                {
                    etimeleft = 1.2f - 0.0011f * ps.s_enemyLv;
                    putObjectController(6, 0, false);
                }
                else
                {
                    etimeleft = 0.5f - 0.00045f * ps.s_enemyLv;
                    putObjectController(0, 0, false);
                }
            }
            // 特殊配置
            if (doEvent)
            {
                doEvent = false;
                putObjectController(doEventId, doEventPattern, doEventIsmine);
            }
            // SEしたい
            if (pplayse != 0)
            {
                playSe(pplayse);
                pplayse = 0;
            }
            // カーソル切り替え
            if (cur.isChange())
            {
                setCursor();
            }
            // カーソル切り替え強制
            if (cur.isForce())
            {
                setCursorForce();
            }

        }
        // 揺らす
        DoShake();
    }

    // メニューボタン押下
    public void showmenu()
    {
        setparam();
        timeStop = false;
        // A time scale of 0 stops deltaTime and WaitForSeconds, which freezes pending spawn
        // coroutines as well as the countdown.
        Time.timeScale = 0f;
        showov(ovl[2]);
    }
    public void hidemenu()
    {
        timeStop = true;
        Time.timeScale = 1.0f;
        hideov(ovl[2]);
    }
    public void runaway()
    {
        // Time scale is global and carries into the next scene, so it is restored before leaving.
        Time.timeScale = 1.0f;
        // BGM止める
        soundController.instance.nsound.Stop();
        admobbanner.instance.RequestBanner();
        ps.p_ismovie = false;
        gotoScene("camp");
    }

    // オブジェクト配置
    public void putObjectController(int id, int pattern, bool ismine)
    {
        // Each spawn goes into the player's area or the enemy's area, and rarea holds that area's
        // left, right, top and bottom edges in world units.
        SpriteRenderer pa = ismine ? myarea : enarea;
        // 矩形範囲
        Vector3 rpos = pa.transform.position;
        // Objects shrink slightly with enemy level: at 999 the scale is 1.3 - 0.1998 = 1.1002.
        float scale = 1.3f - ps.s_enemyLv * 0.0002f;
        float[] rarea = {
            rpos.x - pa.bounds.size.x / 2,
            rpos.x + pa.bounds.size.x / 2,
            rpos.y + pa.bounds.size.y / 2,
            rpos.y - pa.bounds.size.y / 2
        };
        // マス関係
        float msspace = pa.bounds.size.x / 10f;
        // バジリスク生成権
        bool bGen = pattern < 2;

        //パンツ
        if (id == 0)
        {
            int ptpattern = 0;
            // Rolls run in order: the first success at n = 0, 1 or 2 gives pattern 3, 2 or 1, and
            // reaching n = 3 gives pattern 0, so the entry 100 is never rolled. Example: p_pevil
            // 100 makes the first value 0, and p_pgreat 50 makes the third 12.
            float[] ptlist = { 4 - ps.p_pevil / 25f, 6 - ps.p_pbad / 16f, 8 + ps.p_pgreat / 12.5f, 100 };
            for (int n = 0; n < ptlist.Length; n++)
            {
                if (n == 3)
                {
                    ptpattern = 0;
                    break;
                }
                if (Util.GetPar(ptlist[n]))
                {
                    ptpattern = 3 - n;
                    break;
                }
            }

            // Plain spawns start at a random x along the top edge, heading 270 ± 30 degrees.
            // Pattern 1 is drawn 1.2 times larger.
            StartCoroutine(putObject(ismine, ptpattern, Random.Range(rarea[0], rarea[1]), rarea[2], 270 + Random.Range(-30f, 30f), ptpattern != 1 ? scale : scale * 1.2f, 0));
        }
        // 魔法法陣
        if (id == 1)
        {
            StartCoroutine(putObject(ismine, pattern, Random.Range(rarea[0], rarea[1]), rarea[2], 270 + Random.Range(-30f, 30f), scale, 0));
        }
        // 魔法法陣Web
        if (id == 2)
        {
            for (int n = 0; n < 3; n++)
            {
                StartCoroutine(putObject(ismine, pattern, Random.Range(rarea[0], rarea[1]), rarea[2], 270 + Random.Range(-30f, 30f), scale, 0));
            }
        }
        // 魔法連射Web
        if (id == 3)
        {
            for (int n = 0; n < 6; n++)
            {
                StartCoroutine(putObject(ismine, pattern, Random.Range(rarea[0], rarea[1]), rarea[2], 270 + Random.Range(-30f, 30f), scale, Random.Range(0f, 2f)));
            }
        }
        // 連射
        if (id == 4)
        {
            int b = Util.GetPar(50) ? 1 : -1;
            for (int n = 0; n < 6; n++)
            {
                // Six objects, one every 0.4 s, with x stepping by msspace / 0.8. Example: n = 0
                // is at -2.2 msspace and n = 5 at 4.05 msspace. b mirrors the row, and these x
                // values don't include rpos.x.
                StartCoroutine(putObject(ismine, pattern, (-2.2f * msspace + msspace * n / 0.8f) * b, rarea[2], 270, scale, 0.4f * n));
            }
        }
        // 斜め連射
        if (id == 5)
        {
            int b = Util.GetPar(50) ? 1 : -1;
            for (int n = 0; n < 6; n++)
            {
                // A mirrored row stepping down from 4 msspace, tilted 45 degrees toward the side
                // picked by b.
                StartCoroutine(putObject(ismine, pattern, (4 * msspace - msspace * n / 0.8f) * b, rarea[2], 270 + 45 * b, scale, 0.4f * n));
            }
        }
        // 四隅
        if (id == 6)
        {
            // Two x positions are each spawned twice, once at once and once after one second.
            StartCoroutine(putObject(ismine, pattern, 4 * msspace, rarea[2], 270, scale, 0));
            StartCoroutine(putObject(ismine, pattern, -3.5f * msspace, rarea[2], 270, scale, 0));
            StartCoroutine(putObject(ismine, pattern, 4 * msspace, rarea[2], 270, scale, 1));
            StartCoroutine(putObject(ismine, pattern, -3.5f * msspace, rarea[2], 270, scale, 1));
        }

        // 特殊大爆発
        if (id == 7)
        {
            playSe(3);
            StartCoroutine(playSe(12, 0.2f));
            // コインとバジリスク
            if (pattern == 0 || pattern == 1)
            {
                StartCoroutine(putMef(ismine, 3, false, 0));
                for (int i = 0; i < 4; i++)
                {
                    for (int n = 0; n < 5; n++)
                    {
                        // Four rings of five objects 72 degrees apart, each ring turned 10 more
                        // degrees and delayed 0.1 s, at speed 60 from x 0 and 0.4 of the bottom
                        // edge. Patterns 0 and 1 pass through badpantsChange unchanged.
                        StartCoroutine(putObject(ismine, badpantsChange(pattern), 0, rarea[3] * 0.4f, n * 72 + i * 10, 0.9f * scale, 0.1f * i, 60));
                    }
                }
                StartCoroutine(putObject(ismine, 1, 0, rarea[3] * 0.4f, 270, 1.2f * scale, 0.5f, 4));
            }
            else
            {
                StartCoroutine(putMef(ismine, 3, false, 0));
                for (int j = 0; j < 4; j++)
                {
                    for (int n = 0; n < 5; n++)
                    {
                        // In this branch patterns 0 and 2 alternate by the parity of j + n, and
                        // pattern 0 is drawn larger.
                        StartCoroutine(putObject(ismine, badpantsChange((j + n) % 2 == 0 ? 0 : 2), 0, rarea[3] * 0.4f, n * 72 + j * 10, ((j + n) % 2 == 0 ? 1f : 0.7f) * scale, 0.1f * j));
                    }
                }
                StartCoroutine(putObject(ismine, 3, 0, rarea[3] * 0.4f, 270, scale, 0.3f, 20));
            }
        }
        // 十字発射
        if (id == 8)
        {
            int b = Util.GetPar(50) ? 1 : -1;
            StartCoroutine(putMef(ismine, 0, b == 1 ? false : true, 0));
            playSe(2);
            for (int n = 0; n < (bGen ? 5 : 5); n++)
            {
                // b chooses the edge: b = -1 gives rarea[0], the left edge, and b = 1 gives
                // rarea[1], the right edge, both scaled by 0.6. bGen sends five larger objects at
                // speed 100; otherwise five smaller pairs go out at speed 140.
                StartCoroutine(putObject(ismine, badpantsChange(pattern), rarea[(b + 1) / 2] * 0.6f, rarea[2] - 18, 270 + -45 * b + Random.Range(-10f, 10f), (bGen ? 1.4f : 1f) * 0.8f * scale, 0.35f + 0.05f * n, (bGen ? 0 : 40) + 100));
                if (!bGen)
                {
                    StartCoroutine(putObject(ismine, badpantsChange(pattern), rarea[(b + 1) / 2] * 0.6f, rarea[2] - 18, 270 + -45 * b + Random.Range(-10f, 10f), (bGen ? 1.4f : 1f) * 0.8f * scale, 0.35f + 0.05f * n, (bGen ? 0 : 40) + 100));
                }
            }

        }
        // 大放射
        if (id == 9)
        {
            StartCoroutine(putMef(ismine, 1, false, 0));
            StartCoroutine(playSe(1, 0.85f));
            StartCoroutine(playSe(13, 0.95f));
            for (int n = 0; n < (bGen ? 25 : 15); n++)
            {
                // The burst starts 3 units above the area's centre. bGen sends 25 objects at speed
                // 60; otherwise 15 pairs go out at speeds 90 and 80, spread 0.015 s apart after
                // 0.8 s.
                StartCoroutine(putObject(ismine, badpantsChange(pattern), (rarea[0] + rarea[1]) / 2, (rarea[2] + rarea[3]) / 2 + 3, 270 + Random.Range(-60f, 60f), (bGen ? 1.7f : 1f) * 0.6f * scale, 0.8f + 0.015f * n, (bGen ? 0 : 30) + 60));
                if (!bGen)
                {
                    StartCoroutine(putObject(ismine, badpantsChange(pattern), (rarea[0] + rarea[1]) / 2, (rarea[2] + rarea[3]) / 2 + 3, 270 + Random.Range(-60f, 60f), (bGen ? 1.7f : 1f) * 0.6f * scale, 0.8f + 0.015f * n, (bGen ? 0 : 30) + 50));
                }
            }
        }

    }

    // 変化先のバッドパンツを決定
    int badpantsChange(int i)
    {
        // Only pattern 2 can turn into pattern 0, when the roll on p_changebad succeeds; every
        // other pattern is returned as given.
        if (i == 2 && Util.GetPar(ps.p_changebad))
        {
            return 0;
        }
        return i;
    }
    // オブジェクト配置コルーチン
    System.Collections.IEnumerator putObject(bool ismine, int pattern, float sx, float sy, float angle, float scale, float time = 0f, int speed = 80)
    {
        // limittime is read after this wait, so the depth reflects the time when the object
        // appears, not when it was queued.
        yield return new WaitForSeconds(time);
        SpriteRenderer pa = ismine ? myarea : enarea;
        pantsObj = Instantiate(pantsPrefab[pattern], new Vector3(sx, sy, 300 - limittime), Quaternion.AngleAxis(angle + 90, Vector3.forward));
        // Parenting under the area is what lets setCursor and setCursorForce find these objects
        // among the area's children.
        pantsObj.transform.parent = pa.transform;
        pantsObj.transform.localScale = new Vector3(scale, scale, 1);
        //移動
        pantsObj.GetComponent<panel>().push(angle, ismine ? speed : speed / 2);
    }
    // 魔法陣配置コルーチン
    System.Collections.IEnumerator putMef(bool ismine, int pattern, bool isrev = false, float time = 0f)
    {
        yield return new WaitForSeconds(time);
        GameObject mefObj = Instantiate(mefPrefab[pattern], new Vector3(0f, 0f, 0f), Quaternion.identity);
        if (ismine && isrev)
        {
            mefObj.transform.parent = myarearev.transform;
        }
        else if (ismine)
        {
            mefObj.transform.parent = myareaStep.transform;
        }
        else
        {
            mefObj.transform.parent = enareaStep.transform;
        }
    }
    // カーソル変更
    void setCursor()
    {
        // earea marks the inner thirds of the enemy area, at centre ± size / 6, splitting it into
        // a 3 × 3 grid. Cells are numbered left to right from the bottom row (0–2), through the
        // middle row (3–5), to the top row (6–8).
        Vector3 epos = enarea.transform.position;
        float[] earea = {
            epos.x - enarea.bounds.size.x / 6,
            epos.x + enarea.bounds.size.x / 6,
            epos.y - enarea.bounds.size.y / 6,
            epos.y + enarea.bounds.size.y / 6
        };
        int[] earr = new int[9];
        foreach (Transform child in enarea.transform)
        {
            // Children named lockon are not counted. Children beyond the area's bounds still fall
            // into the outer cells.
            if (child.name == "lockon")
            {
                continue;
            }
            float cx = child.transform.position.x;
            float cy = child.transform.position.y;

            if (cx < earea[0] && cy < earea[2])
            {
                earr[0]++;
            }
            else if (cx >= earea[0] && cx < earea[1] && cy < earea[2])
            {
                earr[1]++;
            }
            else if (cx >= earea[1] && cy < earea[2])
            {
                earr[2]++;
            }
            else if (cx < earea[0] && cy >= earea[2] && cy < earea[3])
            {
                earr[3]++;
            }
            else if (cx >= earea[0] && cx < earea[1] && cy >= earea[2] && cy < earea[3])
            {
                earr[4]++;
            }
            else if (cx >= earea[1] && cy >= earea[2] && cy < earea[3])
            {
                earr[5]++;
            }
            else if (cx < earea[0] && cy >= earea[3])
            {
                earr[6]++;
            }
            else if (cx >= earea[0] && cx < earea[1] && cy >= earea[3])
            {
                earr[7]++;
            }
            else if (cx >= earea[1] && cy >= earea[3])
            {
                earr[8]++;
            }
        }

        // The cursor is then placed at a random point inside the chosen cell, bounded by the
        // area's outer edges, at z 300.
        int selRect = arrmax(earr);
        if (selRect == 0)
        {
            srcur.transform.position = new Vector3(Random.Range(epos.x - enarea.bounds.size.x / 2, earea[0]), Random.Range(epos.y - enarea.bounds.size.y / 2, earea[2]), 300);
        }
        else if (selRect == 1)
        {
            srcur.transform.position = new Vector3(Random.Range(earea[0], earea[1]), Random.Range(epos.y - enarea.bounds.size.y / 2, earea[2]), 300);
        }
        else if (selRect == 2)
        {
            srcur.transform.position = new Vector3(Random.Range(earea[1], epos.x + enarea.bounds.size.x / 2), Random.Range(epos.y - enarea.bounds.size.y / 2, earea[2]), 300);
        }
        else if (selRect == 3)
        {
            srcur.transform.position = new Vector3(Random.Range(epos.x - enarea.bounds.size.x / 2, earea[0]), Random.Range(earea[2], earea[3]), 300);
        }
        else if (selRect == 4)
        {
            srcur.transform.position = new Vector3(Random.Range(earea[0], earea[1]), Random.Range(earea[2], earea[3]), 300);
        }
        else if (selRect == 5)
        {
            srcur.transform.position = new Vector3(Random.Range(earea[1], epos.x + enarea.bounds.size.x / 2), Random.Range(earea[2], earea[3]), 300);
        }
        else if (selRect == 6)
        {
            srcur.transform.position = new Vector3(Random.Range(epos.x - enarea.bounds.size.x / 2, earea[0]), Random.Range(earea[3], epos.y + enarea.bounds.size.y / 2), 300);
        }
        else if (selRect == 7)
        {
            srcur.transform.position = new Vector3(Random.Range(earea[0], earea[1]), Random.Range(earea[3], epos.y + enarea.bounds.size.y / 2), 300);
        }
        else if (selRect == 8)
        {
            srcur.transform.position = new Vector3(Random.Range(earea[1], epos.x + enarea.bounds.size.x / 2), Random.Range(earea[3], epos.y + enarea.bounds.size.y / 2), 300);
        }
    }
    // カーソル変更
    void setCursorForce()
    {
        // Unlike setCursor, this doesn't skip a child named lockon, so it can be the one picked.
        int count = enarea.transform.childCount;
        if (count == 0)
        {
            return;
        }
        // This walks the children, counting down a random index: index 0 selects the first child.
        count = Random.Range(0, count);
        foreach (Transform child in enarea.transform)
        {
            count--;
            if (count < 0)
            {
                srcur.transform.position = child.transform.position;
                break;
            }
        }
    }

    void setparam()
    {
        // Index 0 of toggleImage shows the on state and index 1 the off state.
        t_bgm.sprite = ps.s_bgm ? toggleImage[0] : toggleImage[1];
        t_se.sprite = ps.s_se ? toggleImage[0] : toggleImage[1];
        t_effect.sprite = ps.s_effect ? toggleImage[0] : toggleImage[1];
    }
    public void ft_bgm()
    {
        ps.s_bgm = !ps.s_bgm;
        t_bgm.sprite = ps.s_bgm ? toggleImage[0] : toggleImage[1];
        if (ps.s_bgm)
        {
            // Music only starts if it isn't already playing, so turning it on doesn't restart the
            // track.
            if (!soundController.instance.nsound.isPlaying && ps.s_bgm)
            {
                soundController.instance.nsound.Play();
            }
        }
        else
        {
            soundController.instance.nsound.Stop();
        }
    }
    public void ft_se()
    {
        ps.s_se = !ps.s_se;
        t_se.sprite = ps.s_se ? toggleImage[0] : toggleImage[1];
    }
    public void ft_effect()
    {
        ps.s_effect = !ps.s_effect;
        t_effect.sprite = ps.s_effect ? toggleImage[0] : toggleImage[1];
    }

    void setLimitTime(float t)
    {
        // Acts once per whole-second change while time is not negative. (int)t truncates, so 59.9
        // s counts as second 59 and the first call fires because i_limittime starts at 0.
        if (i_limittime != (int)t && t >= 0)
        {
            // 追加イベントに当選したか調べる
            setAddEvent();

            //パンツ大放出配置
            if ((int)t == confirm[0])
            {
                putObjectController(7, 0, true);
            }
            if ((int)t == confirm[1])
            {
                putObjectController(9, 0, true);
            }
            if (t >= 10f)
            {
                // Example: t = 59.9 uses pNumSprite[5] and pNumSprite[9]. Below ten seconds the
                // tens digit becomes eNumSprite[10] and the ones digit switches to the magenta
                // color.
                time10.sprite = pNumSprite[(int)(t / 10f)];
                time1.sprite = pNumSprite[(int)t % 10];
                time1.color = new Color(0, 1, 1, 1);
            }
            else
            {
                time10.sprite = eNumSprite[10];
                time1.sprite = eNumSprite[(int)t % 10];
                time1.color = new Color(1, 0, 1, 1);
            }
            i_limittime = (int)t;
        }
    }

    // 追加イベントに当選したか調べる
    void setAddEvent()
    {
        bool missed = false;
        // The roll value climbs as time runs down and as misses pile up. Example: with 60 s left
        // and goodflg 0 it is -3; with 20 s left it is 7 plus goodflg.
        if (Util.GetPar(12f - limittime / 4f + goodflg))
        {
            // 授かり物を配置
            if (Util.GetPar(10))
            {
                putObjectController(7, 0, true);
            }
            else
            {
                putObjectController(8, 0, true);
            }
            goodflg = 5;
        }
        else
        {
            goodflg++;
            missed = true;
        }

        // Bad events reuse the same spawn ids with pattern 2, and badflg adds only half its value
        // to the roll.
        if (Util.GetPar(12f - limittime / 4f + 0.5f * badflg))
        {
            // 呪いを配置
            if (Util.GetPar(25))
            {
                putObjectController(7, 2, true);
            }
            else
            {
                putObjectController(8, 2, true);
            }
            badflg = 5;
        }
        else
        {
            badflg++;
            missed = true;
        }

        // If either roll missed, a separate roll of 15 shows the mef 2 circle in the player's area
        // with sound 0.
        if (missed && Util.GetPar(15))
        {
            // 予知魔法陣
            playSe(0);
            StartCoroutine(putMef(true, 2, false));
        }
    }

    // 点数見た目
    void setVsPointPar(int mypoint, int enpoint)
    {
        // 割合計算
        float par1, par2;
        // The parameters hide the static scores. With no points at all, both sides show 50.
        if (mypoint + enpoint == 0)
        {
            par1 = par2 = 50;
        }
        else
        {
            par1 = mypoint == 0 ? 0 : (100f * mypoint / (mypoint + enpoint));
            par2 = enpoint == 0 ? 0 : (100f * enpoint / (mypoint + enpoint));
            // Each share is capped at 99 to fit two digits. Example: 30 vs 10 shows 75 and 25.
            par1 = par1 > 99 ? 99 : par1;
            par2 = par2 > 99 ? 99 : par2;
        }
        if ((int)par1 != i_ppar || (int)par2 != i_epar)
        {
            ppar10.sprite = pNumSprite[par1 < 10 ? 10 : (int)(par1 / 10f)];
            ppar1.sprite = pNumSprite[(int)par1 % 10];
            epar10.sprite = eNumSprite[par2 < 10 ? 10 : (int)(par2 / 10f)];
            epar1.sprite = eNumSprite[(int)par2 % 10];
            i_ppar = (int)par1;
            i_epar = (int)par2;

            if (par1 > par2)
            {
                pparbox.localScale = new Vector3(1f, 1f, 1);
                eparbox.localScale = new Vector3(0.8f, 0.8f, 1);
                //画面端を白く
                myarea.color = new Color(1, 1, 1, 1);
            }
            else if (par2 > par1)
            {
                pparbox.localScale = new Vector3(0.8f, 0.8f, 1);
                eparbox.localScale = new Vector3(1f, 1f, 1);
                //画面端を赤く
                myarea.color = new Color(1, 0.9f - (par2 - 50) * enpoint * 0.0002f, 0.9f - (par2 - 50) * enpoint * 0.0002f, 1);
            }
            else
            {
                pparbox.localScale = new Vector3(1f, 1f, 1);
                eparbox.localScale = new Vector3(1f, 1f, 1);
                //画面端を通常に
                myarea.color = new Color(1, 1, 1, 1);
            }
        }
    }

    // 扉を出すコルーチン
    System.Collections.IEnumerator putGameStepEffect(int id, float time = 0f)
    {
        // Each id is one step of the sequence queued by Start and Update: 0 opening, 1 time up, 2
        // player win, 3 player loss, 4 results.
        yield return new WaitForSeconds(time);

        GameObject stepObj;
        // スタート
        if (id == 0)
        {
            playSe(8);
            StartCoroutine(playSe(9, 2.5f));
            stepObj = Instantiate(gameStepPrefab[0], new Vector3(0f, 0f, 0f), Quaternion.identity);
            stepObj.transform.parent = myareaStep.transform;
            stepObj = Instantiate(gameStepPrefab[0], new Vector3(0f, 0f, 0f), Quaternion.identity);
            stepObj.transform.parent = enareaStep.transform;
        }
        // race
        if (id == 1)
        {
            playSe(9);
            stepObj = Instantiate(gameStepPrefab[1], new Vector3(0f, 0f, 0f), Quaternion.identity);
            stepObj.transform.parent = myareaStep.transform;
            stepObj = Instantiate(gameStepPrefab[1], new Vector3(0f, 0f, 0f), Quaternion.identity);
            stepObj.transform.parent = enareaStep.transform;
        }
        // win
        if (id == 2)
        {
            playSe(10);
            stepObj = Instantiate(gameStepPrefab[2], new Vector3(0f, 0f, 0f), Quaternion.identity);
            stepObj.transform.parent = myareaStep.transform;
            // The player's win and loss swap prefabs 2 and 3 between the two areas.
            stepObj = Instantiate(gameStepPrefab[3], new Vector3(0f, 0f, 0f), Quaternion.identity);
            stepObj.transform.parent = enareaStep.transform;
        }
        // lose
        if (id == 3)
        {
            playSe(11);
            stepObj = Instantiate(gameStepPrefab[3], new Vector3(0f, 0f, 0f), Quaternion.identity);
            stepObj.transform.parent = myareaStep.transform;
            stepObj = Instantiate(gameStepPrefab[2], new Vector3(0f, 0f, 0f), Quaternion.identity);
            stepObj.transform.parent = enareaStep.transform;
        }
        // finish
        if (id == 4)
        {
            ps.p_ismovie = false;
            // A loss at seen counts below 3 goes to the game-over scene; otherwise the results
            // panel is filled in.
            if (mypoint < enpoint && ps.s_seencount < 3)
            {
                gotoScene("gameover");
            }
            else
            {
                result1.text = "メイ　" + mypoint + "パンツ\n魔王　" + enpoint + "パンツ";
                if (ps.s_seencount == 1 || ps.s_seencount == 0)
                {
                    result2.text = " \n魔王に勝利した！";
                    result3.text = "しかし魔王を\n逃がしてしまった！";
                }
                else if (ps.s_seencount == 2)
                {
                    result2.text = " \nなんとか持ちこたえた！";
                    result3.text = "しかしこのままでは\n危険だ！";
                    // Seen count 2 gives a flat 1000 power and saves.
                    ps.s_power += 1000;
                    s_save(false);
                }
                else
                {
                    // power獲得値
                    float enmycap = (50f * (mypoint - enpoint) / (mypoint + enpoint));
                    int enmyLv = 0;
                    if (enmycap < 0)
                    {
                        enmyLv = enmycap > -1 ? -1 : (int)enmycap;
                    }
                    if (enmycap >= 0)
                    {
                        enmyLv = enmycap < 1 ? 1 : (int)enmycap;
                    }
                    // Integer arithmetic: mypoint 200 with maohid 7 gives 200 * 135 / 100 = 270.
                    // The first argument is 0 for a level rise and 1 for a drop.
                    long power = addpower(enmyLv >= 0 ? 0 : 1, (mypoint * ((maohid * 5) + 100) / 100));
                    result2.text = "獲得POWER\n" + Util.numberFormat(power, 1);
                    // Power is capped at 999999999999999999.
                    if (ps.s_power + power > 999999999999999999L)
                    {
                        ps.s_power = 999999999999999999L;
                    }
                    else
                    {
                        ps.s_power += power;
                    }

                    // 魔王のレベルを変える
                    if (enmyLv >= 0)
                    {
                        result3.text = "魔王のレベルが\n" + enmyLv + "アップした！";
                    }
                    else
                    {
                        result3.text = "魔王のレベルが\n" + Mathf.Abs(enmyLv) + "ダウンした！";
                    }
                    // Sets this opponent's collection bit, which lottery uses to prefer opponents
                    // not yet met.
                    ps.s_collection[maohid / 32] = ps.s_collection[maohid / 32] | ((uint)1 << (maohid % 32));
                    ps.s_enemyLv += enmyLv;
                    // Enemy level is kept within 1 to 999.
                    ps.s_enemyLv = ps.s_enemyLv < 1 ? 1 : ps.s_enemyLv;
                    ps.s_enemyLv = ps.s_enemyLv > 999 ? 999 : ps.s_enemyLv;

                    updateValues();
                    updateScore();
                    s_save(false);
                }

                showov(ovl[1]);
            }
        }
    }

    /// <summary>
    /// Static entry point for other scripts to queue one spawn for the next playing frame.
    /// </summary>
    public static void setEvent(int id, int pattern, bool ismine)
    {
        doEvent = true;
        doEventId = id;
        doEventPattern = pattern;
        doEventIsmine = ismine;
    }

    public void setDebugText(string str)
    {
    }

    public void gotonext()
    {
        soundController.instance.nsound.Stop();
        // The two story fights (seen count 1 and 2) go on to the story; free fights go back to camp.
        if (ps.s_seencount < 3)
        {
            gotoScene("adv");
        }
        else
        {
            admobbanner.instance.RequestBanner();
            gotoScene("_camp");
        }
    }

    /// <summary>
    /// Player score, static like enpoint; it is reset in Start and floored at 0 during play.
    /// </summary>
    public static int mypoint = 0;

    // 画面揺らす
    public void DoShake()
    {
        // While effects are off the counter isn't decremented, so a pending shake resumes if
        // effects are turned back on.
        if (DoShakeY < 0 || !ps.s_effect)
        {
            return;
        }
        DoShakeY--;
        // Values above 60 count down without moving the camera, which acts as a delay. Example:
        // setting 70 waits nine frames, then shakes from 60 down to 1.
        if (DoShakeY > 60)
        {
            return;
        }
        if (DoShakeY < 1)
        {
            cameraObj.transform.localPosition = new Vector3(0f, 0f, -1f);
            return;
        }
        // Offsets alternate sides and shrink with the count: 10 gives +4 and 9 gives -3.6. When
        // the count reaches 0, the camera goes back to its rest position.
        cameraObj.transform.localPosition = new Vector3(0f, (DoShakeY % 2 == 0 ? 0.4f * DoShakeY : -0.4f * DoShakeY), -1f);
    }
    // Se再生
    public void playSe(int i)
    {
        if (!ps.s_se)
        {
            return;
        }
        // Volume is set back to 1 before every one-shot.
        playse.volume = 1f;
        playse.PlayOneShot(se[i]);
    }

    // Se遅延再生
    public System.Collections.IEnumerator playSe(int i, float time)
    {
        yield return new WaitForSeconds(time);
        // The sound setting is checked after the wait, so turning sound off during the delay
        // suppresses the clip.
        if (!ps.s_se)
        {
            yield break;
        }
        playse.volume = 1f;
        playse.PlayOneShot(se[i]);
    }
}
