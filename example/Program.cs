// The engine's host part: builds each scene of the game as its Unity scene would hold it, runs the
// frames on the engine stand-in, and turns typed lines into the taps and presses a player makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Scene name to the script type built for it. "adv" and "_adv" both give advMgr. A name
    /// missing here makes Build print a note and leave the scene empty, with script null.
    /// </summary>
    static readonly Dictionary<string, Type> scripts = new Dictionary<string, Type>
    {
        ["title"] = typeof(titleMgr), ["adv"] = typeof(advMgr), ["_adv"] = typeof(advMgr), ["howto"] = typeof(howtoMgr),
        ["main"] = typeof(mainMgr), ["end"] = typeof(endMgr), ["config"] = typeof(configMgr),
        ["ranking"] = typeof(rankingMgr), ["benchmark"] = typeof(TMPro.Examples.Benchmark03),
    };

    // An array holds 5 placeholders, or as many as the code reads.
    static readonly Dictionary<string, int> counts = new Dictionary<string, int>
    {
        ["pNumSprite"] = 11, ["eNumSprite"] = 11, ["maohtextureSprite"] = 18, ["characterSprite"] = 15, ["se"] = 14,
    };

    // The button that a press goes through.
    static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
    {
        ["namesubmit"] = "okbutton", ["gameclear"] = "clicknext", ["showmenu"] = "menubutton", ["runaway"] = "runawaybutton",
    };

    // The scene's script.
    public MonoBehaviour script;

    public static void Main(string[] args)
    {
        // The first argument names the starting scene, or "title" when none is given. After that,
        // each input line is one command until input ends.
        Host host = new Host(args.Length > 0 ? args[0] : "title");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                host.Run(line);
            }
            catch (Exception e)
            {
                // A failing command prints its message and the loop goes on. Reflection calls wrap
                // a script's exception in a TargetInvocationException, so the inner one is shown
                // when there is one.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    // Makes the object kept across scenes, then loads the first scene.
    public Host(string scene)
    {
        Engine.Reset();
        // This must be set before the first LoadScene. No frame is running yet, so LoadScene calls
        // it at once.
        SceneManager.build = Build;
        GameObject kept = new GameObject("soundController");
        // Its Awake runs now, outside any scene load, so instance is set and the object is marked
        // kept. Load then spares it when it clears the old scene's root objects.
        soundController sound = kept.AddComponent<soundController>();
        sound.nsound = kept.AddComponent<AudioSource>();
        // nsound is already set, so Fill leaves it. bgm gets 5 placeholder clips and se gets 14,
        // named "se[0]" to "se[13]".
        Fill(sound);
        kept.AddComponent<admobbanner>();
        SceneManager.LoadScene(scene);
    }

    void Build(string name)
    {
        script = null;
        if (!scripts.TryGetValue(name, out Type type))
        {
            Console.WriteLine(name + ": its script is not in this project, so the scene is empty");
            return;
        }
        // The object is made during a scene load, so Engine holds its Awake until Build returns.
        // Every field wired and filled below is therefore in place when Awake runs.
        script = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);
        if (script is mainMgr m)
        {
            // Both fields are 90 by 160, at y 0 and y 300. A pants leaves its field once it is
            // more than 45 across or 80 up or down from the centre, and the hand reaches 90 / 6 =
            // 15.
            m.myarea = Area("myarea", 0);
            m.enarea = Area("enarea", 300);
            GameObject lockon = new GameObject("lockon");
            // The hand must sit under enarea, because cursor.decTime reads its parent's
            // SpriteRenderer for the reach and searches the parent's children for pants.
            lockon.transform.SetParent(m.enarea.transform);
            m.srcur = lockon.AddComponent<SpriteRenderer>();
            m.cur = lockon.AddComponent<cursor>();
            m.pantsPrefab = Enumerable.Range(0, 4).Select(Pants).ToArray();
            m.cameraObj = new GameObject("cameraObj");
            m.cameraObj.AddComponent<Camera>();
        }
        if (script is advMgr a)
        {
            a.escapestr = "♥";
        }
        if (script is rankingMgr r)
        {
            // The list row is an asset kept out of the scene, with a Text for name, rank and point
            // and an Image for medal.
            r.slistPrefab = Engine.Asset("slistPrefab");
            r.slistPrefab.AddComponent<Image>();
            foreach (string part in new[] { "name", "rank", "point", "medal" })
            {
                GameObject child = Engine.Asset(part);
                child.transform.SetParent(r.slistPrefab.transform);
                child.AddComponent(part == "medal" ? typeof(Image) : typeof(Text));
            }
        }
        // This runs after the wiring above because Fill only sets fields that are still null.
        Fill(script);
        if (script is endMgr e)
        {
            new GameObject("endEvent1").AddComponent<endEvent1>().maintl = e;
            new GameObject("endEvent2").AddComponent<endEvent2>().maintl = e;
        }
    }

    static SpriteRenderer Area(string name, float y)
    {
        SpriteRenderer area = new GameObject(name).AddComponent<SpriteRenderer>();
        area.transform.position = new Vector3(0, y, 0);
        area.size = new Vector3(90, 160, 0);
        return area;
    }

    static GameObject Pants(int pattern)
    {
        GameObject pants = Engine.Asset("pants" + pattern);
        pants.AddComponent<SpriteRenderer>();
        // A tap hits a copy of this pants when it lands within 6 units of its centre on both axes.
        pants.AddComponent<Collider2D>().size = new Vector3(12, 12, 0);
        pants.AddComponent<panel>().pattern = pattern;
        return pants;
    }

    // Fills the public fields left empty, as the scene's inspector would.
    static void Fill(MonoBehaviour target)
    {
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields already set are left as they are. So are value-type fields, which are never
            // null.
            if (f.GetValue(target) == null)
            {
                f.SetValue(target, Make(f.FieldType, f.Name));
            }
        }
    }

    static object Make(Type type, string name)
    {
        // A type whose public static instance field is set gives that object. Scene scripts'
        // soundController fields therefore point at the kept one instead of a new one.
        object instance = type.GetField("instance")?.GetValue(null);
        if (instance != null)
        {
            return instance;
        }
        if (type.IsArray)
        {
            // Length comes from counts by the field's name, else 5. Each element is made the same
            // way under the name field[i], so maohtextureSprite gets 18 sprites,
            // maohtextureSprite[0] to maohtextureSprite[17].
            Array array = Array.CreateInstance(type.GetElementType(), counts.TryGetValue(name, out int n) ? n : 5);
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(Make(type.GetElementType(), name + "[" + i + "]"), i);
            }
            return array;
        }
        if (type == typeof(GameObject))
        {
            // A name containing Prefab gives an asset outside the scene for Instantiate to copy.
            // Any other name gives a scene object.
            return name.Contains("Prefab") ? Engine.Asset(name) : new GameObject(name);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = new GameObject(name);
            // Objects whose names start with ovl begin hidden, as overlays that showov turns on.
            go.SetActive(!name.StartsWith("ovl"));
            Component c = go.AddComponent(type);
            // These two begin not pressable, so "press gameclear" and "press showmenu" are refused
            // until the script makes them pressable.
            if (name == "clicknext" || name == "menubutton")
            {
                ((Button)c).interactable = false;
            }
            return c;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            // Sprites, clips, materials and fonts become blank objects named after their field,
            // and look and the sound output show them by that name.
            UnityEngine.Object placeholder = (UnityEngine.Object)Activator.CreateInstance(type);
            placeholder.name = name;
            if (placeholder is Font font)
            {
                font.material = new Material { name = name + " material" };
            }
            return placeholder;
        }
        return null;
    }

    public void Run(string line)
    {
        Console.WriteLine("> " + line);
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case "frames":
                // "frames n" runs n frames of 1/60 second each. A scene asked for during a frame
                // loads at that frame's end.
                for (int i = int.Parse(w[1]); i > 0; i--)
                {
                    Engine.Frame(1 / 60f);
                }
                break;
            case "type":
                string text = line.Trim();
                // Everything after "type " goes to the first live InputField, with inner spaces
                // kept: "type ab cd" gives "ab cd", and a bare "type" clears it.
                Engine.Live<InputField>().First().text = text.Length > 4 ? text.Substring(5) : "";
                break;
            case "press":
                Press(w[1], w.Skip(2).ToArray());
                break;
            case "tap":
                // The scripts see the press at this world point on the next frame only.
                Engine.Tap(new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0));
                break;
            case "set":
                // This changes the first live behaviour that has a public field of this name with
                // a primitive type. The text is converted to the field's type.
                MonoBehaviour owner = Engine.Live<MonoBehaviour>().First(b => b.GetType().GetField(w[1])?.FieldType.IsPrimitive == true);
                FieldInfo field = owner.GetType().GetField(w[1]);
                field.SetValue(owner, Convert.ChangeType(w[2], field.FieldType));
                break;
            case "look":
                foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null))
                {
                    Look(root, "");
                }
                break;
            case "scene":
                SceneManager.LoadScene(w[1]);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    // The button or animation event that calls the public method of that name.
    static void Press(string method, string[] args)
    {
        // Behaviours are tried in creation order, and the first with a public method of that name
        // and argument count wins, inherited methods included. For example, "press gotoScene end"
        // calls the one-argument functions.gotoScene.
        foreach (MonoBehaviour b in Engine.Live<MonoBehaviour>())
        {
            MethodInfo call = b.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (call == null)
            {
                continue;
            }
            // For the methods listed in buttons, the named Button field on that same behaviour
            // must be pressable. Otherwise the press is refused and no other behaviour is tried.
            if (buttons.TryGetValue(method, out string button) && !((Button)b.GetType().GetField(button).GetValue(b)).interactable)
            {
                Console.WriteLine(button + " is not pressable");
                return;
            }
            call.Invoke(b, args.Select((a, i) => Convert.ChangeType(a, call.GetParameters()[i].ParameterType)).ToArray());
            return;
        }
        Console.WriteLine("nothing here calls " + method);
    }

    // One line for each active object that shows something.
    static void Look(GameObject go, string indent)
    {
        if (!go.activeSelf)
        {
            return;
        }
        string shown = Shown(go);
        // Objects that show nothing print no line, but their children are still visited one indent
        // deeper.
        if (shown != null)
        {
            Console.WriteLine(indent + go.name + ": " + shown);
        }
        foreach (Transform child in go.transform)
        {
            Look(child.gameObject, indent + "  ");
        }
    }

    static string Shown(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        InputField input = go.GetComponent<InputField>();
        Button button = go.GetComponent<Button>();
        Slider slider = go.GetComponent<Slider>();
        Image image = go.GetComponent<Image>();
        TextMeshPro label = go.GetComponent<TextMeshPro>();
        TextMesh mesh = go.GetComponent<TextMesh>();
        panel pants = go.GetComponent<panel>();
        // Only the first matching kind is reported, in this order. Newlines are escaped so each
        // object stays on one line.
        if (text) return "\"" + text.text.Replace("\n", "\\n") + "\"";
        if (input) return "input \"" + input.text + "\"";
        if (button) return "button, " + (button.interactable ? "pressable" : "not pressable");
        if (slider) return "slider " + slider.value;
        // A disabled Image falls through to the later checks.
        if (image && image.enabled) return "image " + (image.sprite ? image.sprite.name : "none");
        if (label) return "label \"" + label.text + "\" (TextMeshPro)";
        if (mesh) return "label \"" + mesh.text + "\" (TextMesh, " + mesh.GetComponent<Renderer>().sharedMaterial.name + ")";
        if (pants) return "pants " + pants.pattern + " at " + go.transform.position;
        if (go.name.StartsWith("ovl")) return "overlay shown";
        return null;
    }
}
