/*
 * Plays a scripted visual-novel sequence chosen by ps.s_adv. Start picks one of the three script
 * strings in str, puts escapestr in place of every "$hart" token and splits the script on '_' into
 * segments. Update walks those segments with rpointer: it runs '#' commands (sound, background,
 * character sprite, effect) at once and reveals text segments one character at a time.
 * clickpointer gates progress, because commands advance both pointers but a text segment advances
 * only rpointer, so the next segment waits until tapScreen raises clickpointer. After the last
 * segment, a tap or callSkip calls gotomove, which updates the ps progress fields, starts the
 * gotoScene coroutine and calls s_save.
 */
using UnityEngine;
using UnityEngine.UI;

public class advMgr : functions
{

    /// <summary>
    /// True while a text segment is being revealed; while it is set, Update reads no new segments
    /// and tapScreen does not advance clickpointer.
    /// </summary>
    bool isshowing;
    /// <summary>
    /// Cleared by gotomove so that taps after leaving the sequence are ignored.
    /// </summary>
    bool isclickable;
    float elapsedtime;
    /// <summary>
    /// Seconds per revealed character: 0.02 gives 50 characters a second, so when elapsedtime is
    /// 0.1 the first 5 characters show.
    /// </summary>
    float waittime = 0.02f;
    /// <summary>
    /// Index into str, taken from ps.s_adv in Start.
    /// </summary>
    int spointer;//オープニング用
    /// <summary>
    /// Index of the next segment to process; it starts at 1, which skips the header segment before
    /// the first '_'.
    /// </summary>
    int rpointer;//表示用
    /// <summary>
    /// Highest segment index Update may process; processing continues while rpointer &lt;=
    /// clickpointer.
    /// </summary>
    int clickpointer;//クリック制御用

    string[] setstring;
    string showingstr;
    string showingname;
    /// <summary>
    /// Frames to hold before revealing the next text. It is decremented only while isshowing is
    /// set, so a value set by an effect command delays the start of the following text line.
    /// </summary>
    int waitcount;

    /// <summary>
    /// Base offset in characterSprite for each group digit of a "#c" command; group g with pose n
    /// maps to charspriteconv[g] + n - 1, e.g. group 2 pose 1 gives 6.
    /// </summary>
    int[] charspriteconv = { 0, 4, 6, 9, 11 };

    public RectTransform ovl1;
    public RectTransform ovl2;

    public Image t_bgm;
    public Image t_se;
    public Image t_effect;
    public Sprite[] toggleImage;

    public Animator prologueA;

    public Image background;
    public Image[] character;
    public Sprite[] backgroundSprite;
    public Sprite[] characterSprite;


    public AudioClip[] se;
    public Text msgText;
    public Animator animator;
    public Animator fanimator;
    AudioSource playse;
    public GameObject[] effectPrefab;
    /// <summary>
    /// Frame counter for the vertical camera shake; DoShake decrements it and also uses it as the
    /// amplitude.
    /// </summary>
    int DoShakeY;

    public string escapestr;

    /// <summary>
    /// One script per ps.s_adv value 0 to 2. Segments are separated by '_' and end in '\r'. A
    /// segment starting with '#' is a command: its letter at index 1 picks the kind and the
    /// characters at fixed positions pick the arguments. Any other segment is text, either
    /// "name:line" or plain narration.
    /// </summary>
    string[] str = {"#g"
    +"　　　　　　　\r"
    +"_#e02\r"
    +"_#e09\r"
    +"_　　　:"
    +"　　　　　　　　　　\r"//セリフ内にコロンを入れるときはこの行を参考に全角スペースを追加すること
    +"_#e0a\r"
    +"_#s01\r"
    +"_#b01\r"
    +"_#e01\r"
    +"_#c041\r"
    
    //1
+"_アンリ:「一体何が……警備はどうしたのよ！？」\r"
+"_城の外から爆発音が大きく響き渡る。この城のお嬢様であるアンリは慌てて走り出す。\r"

+"_#b02\r"
    //2
+"_アンリ:「な…何これ……？」\r"
+"_玄関の扉を開け、外に飛び出したアンリが目にしたのは……門番が倒れ果て、魔王が嘲笑いながら立っていた光景だった。\r"

+"_#c214\r"
+"_#s07\r"

    //3
+"_魔王:「アンリお嬢ちゃまぁ$hart今日もちんまくて可愛いぃぃぃー$hart今日こそは契約を交わして我が輩の嫁となるのだ」\r"
+"_#c011\r"
+"_魔王はアンリの肩に両手を置き、唇を近づけようとする。喜びを目の前にした魔王に対してアンリはすごく嫌そうな顔をした。\r"

    //4
+"_アンリ:「あなたったら相変わらずキモいわね」\r"
+"_アンリはぱっと魔王の手を自分から振り払い、魔王から少し身体を遠ざける。\r"
+"_#c224\r"

    //5
+"_魔王:「ふひひ$hartおじちゃまをもっと罵ってくだちゃい」\r"
+"_突然、服を脱ぎ始めた魔王がアンリにじわじわと近づいていく。\r"

    //6
+"_魔王:「さあ！おじちゃまの愛を受け取るのだ！！」\r"
+"_#c021\r"

    //7
+"_アンリ:「いやぁぁぁーーーー！！」\r"
+"_アンリは目の前の恐怖のあまりとっさに身構えてしまう。\r"

+"_#s02\r"
+"_#e02\r"
    //8
+"_――数秒経過しているにもかかわらず魔王が抱擁してくる気配がない。やや安心したのか、アンリは目をそっと開ける。\r"
+"_目の前には魔王の股間をモップで受け止めるメイドロボ……この城のメイドとしてアンリに仕えるメイの姿があった。\r"

+"_#c011\r"
+"_#c112\r"
+"_#c234\r"

//9
+"_アンリ:「メイ！」\r"

+"_#e03\r"

    //10
+"_メイは手にしたモップで魔王を大きく振り解き、モップの先端で鋭い一撃を魔王の顔に喰らわせる。\r"

    //11
+"_魔王:「ぐわぁぁぁぁ！！」\r"
+"_#c414\r"
+"_よっぽどのダメージだったのか魔王がその場で倒れ込む。\r"

    //12
+"_メイ:「アンリお嬢様…お怪我はありませんか？」\r"

    //13
+"_メイはアンリの頭を、子供の相手をするように優しく撫でる。\r"
+"_#c031\r"

    //14
+"_アンリ:「メイ！バカバカ！」\r"
    //15
+"_アンリ:「あんな変なおっさん１人なら…私が簡単に仕留めちゃうんだから！」\r"
    //16
+"_強がるアンリは小柄な身体を精一杯の背伸びをしながらポカポカとメイのボディを叩く。相手は金属でできているメイなので、彼女を叩くたびに手を痛そうにする。\r"

    //17
+"_#c214\r"
+"_魔王:「まだだ…」\r"
+"_メイによって力尽きたはずの魔王は、最後の力を振り絞るかのようにアンリに魔力を帯びた指を向ける。\r"
+"_#c031\r"

    //18
+"_アンリ:「え？あ…あれ？」\r"
+"_突然アンリのパンツがストンと柔らかく地面に落ちる。\r"

    //19
+"_魔王:「うおおおおーーーー！！！」\r"
    //20
+"_猪突猛進。魔王は走り出し、地面に落としたアンリのパンツを勢いよく拾い上げる。魔王は拾い上げた一枚の布を鼻に押し当て、アンリの匂いを吟味するかのように嗅ぐ。\r"
    //21
+"_魔王:「フハハハハ！！こ、これが…」\r"
        //22
+"_魔王:「アンリお嬢ちゃまのパァーーンツ！！ほのかに甘～い香りがする！」\r"
+"_#c414\r"
+"_戦利品を手にして大喜びの魔王はその場から飛び去っていった。\r"
            //23
+"_メイ:「アンリお嬢様…魔王を追いかけましょう」\r"

+"_アンリをお姫様抱っこしたメイの瞳がカメラの照準のように切り替わる。振動と共にメイの足から火煙を発し、ロケットのように上空へ飛び立った。\r"
,
"#g\r"
+"_#e02\r"

        //26
+"_#b03\r"
+"_#c214\r"
+"_#s08\r"
+"_まがまがしい黒い雲がずっと雷を起こしている。\r"
+"_魔王は城の最上階の大きなバルコニーでパンツを優雅に眺めていた時――メイとアンリがその場に着陸した。\r"
+"_#c112\r"
+"_#c011\r"
//27
+"_魔王:「貴様！どうやってここまでたどり着いた！？」\r"
//28
+"_メイ:「パンツサーチモードです…」\r"
+"_#c234\r"
//29
+"_魔王:「パッ…パンツサーチモードだとぉ！？」\r"
//30
+"_魔王:（くそぉ……わ、我が輩もその機能が欲しいぞ……）\r"
//31
+"_パンツサーチモード。それはアンリのパンツを探し当てるだけのためにメイにのみ搭載される事を許された素晴らしき機能である。その言葉を聞いた魔王は物欲しそうにしながら頭を抱えた。\r"

//32
+"_アンリ:さあ！大人しく私のパンツを返しなさいよ！！」\r"
+"_メイの後ろに隠れていたアンリは、魔王の前に恐る恐る足を踏み出した。\r"

//33
+"_魔王:「ふっ…我が輩は立派な魔王だぞ。ただで返すわけがなかろう」\r"

//34
+"_魔王:「フンーーーーーーーーーーーーーーーーーーーッ！！！」\r"
+"_#e02\r"
+"_#e01\r"
+"_#s02\r"
+"_#c314\r"
//35
+"_アンリのパンツを勢いよく頭に被った魔王は……上半身を膨張させ、筋肉の塊と化した。\r"

        //36
+"_#c411\r"
+"_アンリ:「きゃっ！」\r"
+"_#c324\r"
        //37
+"_一回り大きくなった片腕でアンリをさらい、自分の胸元で包み込むように抱きかかえる。\r"
+"_#c013\r"
        //38
+"_魔王:「これからはおじちゃまが守ってあげるから$hart」\r"
        //39
+"_アンリ:「放しなさいよ！汗が気持ち悪い！！」\r"
        //40
+"_魔王:「おじちゃまは強靭な筋肉は愛でできてるからちょっとやそっとじゃ離れないの$hart」\r"
        //41
+"_メイ:「お嬢様を…返してください…」\r"
        //42
+"_メイは背中に背負っていたモップの先端を魔王に向ける。\r"
+"_#c314\r"
        //43
+"_魔王:「我が嫁を助けて欲しければ…まずはそのモップを捨てるがいい！」\r"

        //44
+"_メイ:「これも主のため……」\r"

        //45
+"_魔王の要求にメイは手にしていたモップをその場に捨て、両手を上げた。\r"
        //46
+"_メイ:「次は……」\r"
        //47
+"_魔王:「――スクラップになるが良い！」\r"
,
"#g\r"
//50
+"_#e02\r"
+"_#b03\r"
+"_#c013\r"
+"_#c324\r"
+"_#c112\r"
+"_#s08\r"
+"_人質を取られ、攻めあぐねるメイ。そこへ、突如魔王は業火を吹き付けた。\r"
+"_#e07\r"
+"_#s06\r"

        //51
+"_それを浴びせられるメイはどんどん燃えていく。\r"
+"_#c023\r"

        //52
+"_アンリ:「メイーーーーッ！！！！」\r"
+"_アンリは燃やされるメイの様子を見て叫んだ。炎は勢いが強く燃え尽きそうにない。メイは燃やされながらそのまま倒れ込んでしまう。\r"
+"_#c412\r"
+"_#s04\r"
        //53
+"_魔王:「フハハハハ！とんだ鉄くずだったな！！」\r"


        //55
+"_#e08\r"
+"_燃やされたボディの腰部分が真っ二つに開き、そこから小さなメイ……『チビメイ』が現れた。\r"+"_#e02\r"
+"_#s05\r"
+"_#c121\r"
+"_#c013\r"
         //56
+"_アンリ:「え……？」\r"
        //57
+"_魔王:「……」\r"
+"_#c324\r"
        //58
+"_魔王:「はうぅぅぅ可愛いのだぁ$hart」\r"
+"_小さくて可愛らしいメイを見た魔王は気が緩んだのか両手を広げ、アンリを解放してしまう。\r"
+"_隙を見せた魔王を確認したチビメイは魔王に向かってジェット機のように駆け抜け、魔王の股間に飛び蹴りを喰らわせた。\r"
+"_#s03\r"
        //59
+"_#e04\r"
+"_魔王:「ああぁぁぁぁーーっ！！！！」\r"

+"_#c122\r"
+"_#c413\r"
+"_#c041\r"
        //61
+"_アンリ:「えぇーーっ！可愛いのに可愛くない攻撃！！」\r"
        //62
+"_魔王は重い一撃のあまりに響き渡る股間の痛みで悶絶する。\r"
        //63
+"_魔王:「おおぉぉぉーーーーん！！」\r"
        //63-1
+"_#c414\r"
+"_アンリは動けずにピクピクしていた魔王の頭に被っていたパンツをスッと取り返した。頭からプロペラがニョキッと生えたチビメイにアンリお嬢様はぶら下がり、魔王城から飛び去った。\r"

        //64
+"_#c411\r"
+"_#c412\r"
+"_#e05\r"
+"_・・・・・・・・・・・・・・・・・・・\r"
+"_#b01\r"
+"_#s09\r"
+"_#e02\r"
        //65
+"_――後日。アンリの屋敷に魔王から一つの荷物が届いた。\r"
+"_#c011\r"
+"_#c122\r"
+"_人間一人は入りそうなくらいの大きい段ボールの箱。メイはそれを軽々と持って汗一つかかずに涼しい顔をしながら運んでいく。\r"
        //66
+"_メイ:「アンリお嬢様。魔王からお詫びの品が届きました」\r"
+"_#c011\r"
        //66-1
+"_アンリ:「嫌な予感しかしない」\r"
+"_アンリは魔王からという言葉を聞いたせいか不安そうに顔をしかめる。\r"
        //67

+"_メイ:「とりあえず開けてみますね」\r"
        

        //68

+"_メイは届いた荷物のテープを剥がす。そしてゆっくりと開けてみると――。\r"
+"_#c224\r"
        //69
+"_魔王:「さあ！お詫びに我が輩を好きなだけお仕置きしていいぞ！」\r"
+"_箱の中に入っていたのは、異常な様相の魔王だった。メイにこっ酷くやられたが魔王は全く懲りていないようだ。\r"
        //70
+"_アンリ:「メイ、ゴミと一緒に捨てといて」\r"
+"_アンリはそんな魔王に対してゴミを見るかのような冷ややかな目で見る。メイは箱の蓋を静かに閉め、魔王をそのままゴミ捨て場まで持って行く。\r"
+"_#c414\r"
+"_……こうして二人は平和な日常を取り戻した。\r"
    };


    void Start()
    {
        // AudioSource for one-shot sound effects, separate from soundController.instance.nsound,
        // which carries the BGM.
        playse = gameObject.AddComponent<AudioSource>();
        isshowing = false;
        isclickable = true;
        spointer = ps.s_adv;
        rpointer = 1;
        clickpointer = 1;
        // The replacement is written back into the str entry before the split, so every segment
        // already contains escapestr.
        str[spointer] = str[spointer].Replace("$hart", escapestr);

        // Index 0 holds the "#g" header, and Update never processes it because rpointer begins at
        // 1.
        setstring = str[spointer].Split('_'); //'_'で文字列分割



        // Stops any running BGM, so music starts only from a "#s07" to "#s09" command in the
        // script.
        soundController.instance.nsound.Stop();

    }

    void Update()
    {


        if (isshowing)
        {
            // While waitcount is positive the reveal is frozen, and only the counter decrements,
            // once per frame.
            if (waitcount <= 0)
            {
                elapsedtime += Time.deltaTime;//文字列のフロー

                // Narration has no name, so a leading newline puts its text on the same second
                // line as named dialogue.
                if (showingname == string.Empty)
                {
                    try
                    {
                        // Once elapsedtime/waittime passes the string length, Substring throws
                        // ArgumentOutOfRangeException; the catch then shows the whole string and
                        // ends the reveal.
                        msgText.text = "\n" + showingstr.Substring(0, (int)(elapsedtime / waittime));
                    }
                    catch
                    {
                        msgText.text = "\n" + showingstr;

                        isshowing = false;
                    }
                }
                else
                {
                    try
                    {
                        msgText.text = showingname + "\n" + showingstr.Substring(0, (int)(elapsedtime / waittime));

                    }
                    catch
                    {
                        msgText.text = showingname + "\n" + showingstr;
                        isshowing = false;
                    }

                }
                // Every segment ends with '\r', so stopping at Length - 1 ends the reveal when all
                // visible characters are out; for example, a 31-character segment stops at count
                // 30.
                if ((int)(elapsedtime / waittime) >= showingstr.Length - 1)
                {
                    isshowing = false;
                }
            }
            else
            {
                waitcount--;
            }
        }
        else if (rpointer <= clickpointer)
        {
            // Each command segment is handled in a single frame and moves both pointers, so a run
            // of commands executes on consecutive frames without needing a tap.
            if (setstring[rpointer].Substring(0, 1) == "#")
            {
                // "#s0N": N of 7, 8 and 9 switches the BGM to clip 3, 1 and 2 at half volume, and
                // it plays only if ps.s_bgm is set. Any other digit plays se[N - 1], e.g. "#s02"
                // plays se[1].
                if (setstring[rpointer].Substring(1, 1) == "s")
                {
                    if (setstring[rpointer].Substring(3, 1) == "7")
                    {
                        soundController.instance.setaudioVolume(0.5f);
                        soundController.instance.setaudioClip(3, false);
                        if (ps.s_bgm)
                        {
                            soundController.instance.nsound.Play();
                        }
                    }
                    else if (setstring[rpointer].Substring(3, 1) == "8")
                    {
                        soundController.instance.setaudioVolume(0.5f);
                        soundController.instance.setaudioClip(1, false);
                        if (ps.s_bgm)
                        {
                            soundController.instance.nsound.Play();
                        }
                    }
                    else if (setstring[rpointer].Substring(3, 1) == "9")
                    {
                        soundController.instance.setaudioVolume(0.5f);
                        soundController.instance.setaudioClip(2, false);
                        if (ps.s_bgm)
                        {
                            soundController.instance.nsound.Play();
                        }
                    }
                    else
                    {
                        playSe(int.Parse(setstring[rpointer].Substring(3, 1)) - 1);
                    }
                }
                if (setstring[rpointer].Substring(1, 1) == "b")
                {
                    // "#b0N" shows backgroundSprite[N - 1].
                    background.sprite = backgroundSprite[int.Parse(setstring[rpointer].Substring(3, 1)) - 1];
                }
                if (setstring[rpointer].Substring(1, 1) == "c")
                {
                    // "#cGPS": G picks the group base in charspriteconv, P the pose and S the slot
                    // in character. For example, "#c214" gives charanum 6 + 1 - 1 = 6 and sets
                    // character[3].
                    int charanum = charspriteconv[int.Parse(setstring[rpointer].Substring(2, 1))] + int.Parse(setstring[rpointer].Substring(3, 1)) - 1;
                    character[int.Parse(setstring[rpointer].Substring(4, 1)) - 1].sprite = characterSprite[charanum];

                }
                // "#e0X": X is compared as a string, so a letter code such as "a" works here. Each
                // case may set waitcount to hold the next text and DoShakeY to shake the camera.
                if (setstring[rpointer].Substring(1, 1) == "e")
                {
                    if (setstring[rpointer].Substring(3, 1) == "1")
                    {
                        // With DoShakeY at 20, DoShake moves the camera on 19 frames and then
                        // resets it; waitcount 70 holds the next line for 70 frames of reveal
                        // time.
                        DoShakeY = 20;
                        waitcount = 70;
                    }
                    if (setstring[rpointer].Substring(3, 1) == "2")//左右揺れ
                    {
                        animator.Play("flush");
                        waitcount = 10;
                    }
                    if (setstring[rpointer].Substring(3, 1) == "3")
                    {
                        // Spawns effectPrefab[0] at a fixed world position, scaled 50 times, and
                        // plays se[1] with a short shake.
                        GameObject effect = Instantiate(effectPrefab[0], new Vector3(20, 40, 100), Quaternion.identity);
                        effect.transform.localScale = new Vector3(50, 50, 1);
                        playSe(1);
                        DoShakeY = 10;
                        waitcount = 10;
                    }
                    if (setstring[rpointer].Substring(3, 1) == "4")
                    {
                        GameObject effect = Instantiate(effectPrefab[0], new Vector3(28, 5, 100), Quaternion.identity);
                        effect.transform.localScale = new Vector3(50, 50, 1);
                        playSe(1);
                        DoShakeY = 10;
                        waitcount = 10;
                    }
                    if (setstring[rpointer].Substring(3, 1) == "5")//上下に素早く動かす
                    {
                        animator.Play("move");
                        waitcount = 10;
                    }
                    if (setstring[rpointer].Substring(3, 1) == "6")//上から下に降りてくる
                    {
                        animator.Play("move2");
                        waitcount = 10;
                    }
                    if (setstring[rpointer].Substring(3, 1) == "7")//炎を出現させるアニメ時実行
                    {
                        fanimator.Play("fire");
                    }
                    if (setstring[rpointer].Substring(3, 1) == "8")//炎を消すアニメ時実行
                    {
                        fanimator.Play("stop");
                    }
                    if (setstring[rpointer].Substring(3, 1) == "9")//チビメイのアニメの位置初期化
                    {
                        prologueA.Play("show");
                    }
                    if (setstring[rpointer].Substring(3, 1) == "a")//チビメイの動き
                    {
                        prologueA.Play("flush");
                        waitcount = 20;
                    }
                }

                // Both pointers advance, which keeps the gap between them unchanged, so commands
                // never use up a tap.
                rpointer++;
                clickpointer++;
            }
            else
            {
                // Restarts the reveal timing for the new line.
                elapsedtime = 0;

                // Splits on the ASCII colon. With one part the segment is narration; otherwise
                // part 0 is the speaker and part 1 the text, and anything after a second colon is
                // not shown.
                string[] messeage = setstring[rpointer].Split(':');
                if (messeage.Length == 1)
                {
                    showingstr = messeage[0];
                    showingname = string.Empty;
                }
                else
                {
                    showingname = messeage[0];
                    showingstr = messeage[1];
                }
                isshowing = true;
                // Only rpointer advances, leaving it one past clickpointer, so Update stops
                // processing until tapScreen raises clickpointer.
                rpointer++;
            }
        }
        // Runs every frame, including during reveals and waits.
        DoShake();//画面が縦揺れする
    }

    public void tapScreen()
    {
        if (!isclickable)
        {
            return;
        }
        // While the last text shows, clickpointer equals setstring.Length - 1, its index, so the
        // first tap after that reveal ends leaves the sequence.
        if (clickpointer >= setstring.Length - 1 && !isshowing)
        {//最後のタップまで行った際
            gotomove();
            return;
        }

        if (isshowing)
        {//文字列の流れる演出中にタップのスキップ機能をつける場合ここの処理

            // Setting elapsedtime to the full length makes the next Update show the entire string
            // and clear isshowing; if waitcount is positive, the full text appears once the
            // counter reaches zero.
            elapsedtime = waittime * showingstr.Length;

        }
        else
        {
            // Lets Update process the next segment.
            clickpointer++;
        }


    }

    public void callSkip()
    {
        // Passes ovl1 to hideov before leaving.
        hideov(ovl1);
        gotomove();
    }

    public void gotomove()
    {
        // Disabling taps here stops a second tap from starting another transition.
        animator.Play("move");
        isclickable = false;

        // ps.s_seencount drives progress: 0 leads to "howto", 1 to "main" and 2 to "end", and each
        // branch sets s_enemyLv, the next s_seencount and s_adv for the next script. Any other
        // value leads to "gallery" and changes no fields.
        if (ps.s_seencount == 0)
        {
            StartCoroutine(gotoScene("howto", 2f));
            ps.s_enemyLv = 1;
            ps.s_seencount = 1;
            ps.s_adv = 1;
        }
        else if (ps.s_seencount == 1)
        {
            StartCoroutine(gotoScene("main", 2f));
            ps.s_enemyLv = 30;
            ps.s_seencount = 2;
            ps.s_adv = 2;
        }
        else if (ps.s_seencount == 2)
        {
            StartCoroutine(gotoScene("end", 2f));
            ps.s_enemyLv = 30;
            ps.s_seencount = 3;
            ps.s_adv = 3;
        }
        else
        {
            StartCoroutine(gotoScene("gallery", 2f));
        }


        soundController.instance.nsound.Stop();

        // Called after the ps fields are set, so it sees the updated values.
        s_save(false);
    }

    public void playSe(int i)
    {
        // Sound effects are skipped entirely when ps.s_se is false.
        if (!ps.s_se)
        {
            return;
        }
        playse.volume = 1f;
        playse.PlayOneShot(se[i]);
    }

    public void DoShake()
    {
        // A negative DoShakeY means the shake is idle. With effects off the counter is not
        // decremented, so the shake stays paused.
        if (DoShakeY < 0 || !ps.s_effect)
        {
            return;
        }
        DoShakeY--;
        // Values above 60 count down without moving the camera, which delays the shake.
        if (DoShakeY > 60)
        {
            return;
        }
        // When the counter reaches 0 the camera returns to (0, 0, -1). From the initial 0 this
        // happens once, on the first frame with effects on, and then the counter stays at -1.
        if (DoShakeY < 1)
        {
            cameraObj.transform.localPosition = new Vector3(0, 0, -1);
            return;
        }
        // The sign alternates with parity and the amplitude is 0.4 per step: DoShakeY 19 gives y
        // -7.6 and 18 gives 7.2, decaying toward zero.
        cameraObj.transform.localPosition = new Vector3(0, DoShakeY % 2 == 0 ? 0.4f * DoShakeY : -0.4f * DoShakeY, -1);
    }



    /// <summary>
    /// Camera moved by DoShake; only its local y changes.
    /// </summary>
    public GameObject cameraObj;

    public void callconfig()
    {
        // Passes ovl2 to showov, then syncs the toggle images with the current flags.
        showov(ovl2);
        setparam();
    }

    void setparam()
    {
        // toggleImage[0] marks a flag as on and toggleImage[1] as off.
        t_bgm.sprite = ps.s_bgm ? toggleImage[0] : toggleImage[1];
        t_se.sprite = ps.s_se ? toggleImage[0] : toggleImage[1];
        t_effect.sprite = ps.s_effect ? toggleImage[0] : toggleImage[1];
    }

    public void ft_bgm()
    {
        ps.s_bgm = !ps.s_bgm;
        t_bgm.sprite = ps.s_bgm ? toggleImage[0] : toggleImage[1];


        // Turning BGM on resumes nsound only when it is not already playing, so the track does not
        // restart. Turning BGM off stops it.
        if (ps.s_bgm)//falseならBGMを止める
        {
            if (!soundController.instance.nsound.isPlaying && ps.s_bgm)
            {//trueならBGMを再生。すでにプレイ中ならプレイしない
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
        // Only the flag changes; playSe reads it on the next sound effect.
        ps.s_se = !ps.s_se;
        t_se.sprite = ps.s_se ? toggleImage[0] : toggleImage[1];

    }
    public void ft_effect()
    {
        // Only the flag changes; DoShake checks it each frame.
        ps.s_effect = !ps.s_effect;
        t_effect.sprite = ps.s_effect ? toggleImage[0] : toggleImage[1];
    }
}
