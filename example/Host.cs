// The console host: does the engine's part. It builds the scenes in code, with blank placeholders
// for the art, and turns typed player actions into the events the engine would deliver.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    // name, shop minimumReputation, maxHp, dice, attackSpeed, critChance; ID = index.
    static readonly (string name, int minimumReputation, float maxHp, int dice, float attackSpeed, float critChance)[] units = {
        ("Knight", 0, 60, 6, 1, 0.1f),
        ("Bard", 0, 40, 4, 1, 0.1f),
        ("Prisoner", 0, 30, 4, 1.5f, 0),
        ("Dummy", 20, 100, 2, 2, 0),
    };

    /// <summary>
    /// Reads commands until input ends or Application.quitting is set. The flag is checked before
    /// each read, so a command that quits is the last one run.
    /// </summary>
    public static void Main() {
        Start();
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null) {
            Run(line);
        }
    }

    /// <summary>
    /// Opens the main menu.
    /// </summary>
    public static void Start() {
        // The hook must be set before the first frame, because Step calls it to build each loaded
        // scene. LoadScene only marks the scene pending; the single frame here applies the load
        // and prints the scene's header.
        SceneManager.build = Build;
        SceneManager.LoadScene("Main_Menu");
        Frames(1, View());
    }

    /// <summary>
    /// One typed command, then one frame (wait S: S seconds of frames); prints what changed.
    /// </summary>
    public static void Run(string line) {
        Console.WriteLine("> " + line);
        // Taken before the command acts, so the report after the frames shows what the command and
        // its frames changed together.
        List<string[]> before = View();
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        // Any failure prints "not understood": a missing word, an unknown object name, an
        // unparsable number, an unknown command, or an exception thrown inside the invoked method.
        // Whatever ran before the failure stays done, and the frames still run.
        try {
            switch (words[0]) {
                case "press":
                    GameObject target = GameObject.Find(words[1]);
                    // Picks the first component whose type has a public method of that name taking
                    // no arguments; First throws when none has one.
                    Component owner = target.components.First(c => c.GetType().GetMethod(words[2], Type.EmptyTypes) != null);
                    owner.GetType().GetMethod(words[2], Type.EmptyTypes).Invoke(owner, null);
                    break;
                case "drag":
                    // The zone hears enter before the drag ends and exit after it, as a release
                    // over the zone would give. With none, no zone hears anything. An unknown zone
                    // name fails through the throw instead of acting as none.
                    GameObject unit = GameObject.Find("Store").transform.GetChild(int.Parse(words[1])).gameObject;
                    GameObject zone = words[2] == "none" ? null : GameObject.Find(words[2]) ?? throw new ArgumentException();
                    var drag = new PointerEventData();
                    unit.GetComponent<IBeginDragHandler>().OnBeginDrag(drag);
                    unit.GetComponent<IDragHandler>().OnDrag(drag);
                    zone?.GetComponent<IPointerEnterHandler>().OnPointerEnter(drag);
                    unit.GetComponent<IEndDragHandler>().OnEndDrag(drag);
                    zone?.GetComponent<IPointerExitHandler>().OnPointerExit(drag);
                    break;
                case "click":
                    GameObject token = GameObject.Find(words[1]).transform.GetChild(int.Parse(words[2])).gameObject;
                    token.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
                    break;
                case "key":
                    // Lasts one frame: Step clears Input.pressed at the end of the frame that
                    // follows.
                    Input.pressed = Enum.Parse<KeyCode>(words[1]);
                    break;
                case "wait":
                    // Runs at 50 frames a second: wait 3 gives 150 frames, wait 1.98 gives 99,
                    // wait 0.02 gives one, and wait 0 only reports.
                    frames = (int)Math.Round(float.Parse(words[1]) * 50);
                    break;
                case "look":
                    Console.WriteLine(SceneManager.sceneName);
                    View().ForEach(l => Console.WriteLine(l[0]));
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        catch (Exception) {
            Console.WriteLine("not understood: " + line);
        }
        Frames(frames, before);
    }

    /// <summary>
    /// Runs frames of 1/50 s and prints the lines of the view that went (-) and came (+) since
    /// before, up to each scene load and after it.
    /// </summary>
    static void Frames(int count, List<string[]> before) {
        for (int i = 0; i < count && !Application.quitting; i++) {
            // While a load is pending, the changes up to the old scene are reported first. After
            // Step builds the new scene and runs its first frame, that state becomes the baseline,
            // so the new scene's objects are not listed as +; only Build's header and later
            // changes appear.
            bool loading = SceneManager.pending != null;
            if (loading) {
                Report(before);
            }
            SceneManager.Step(1 / 50f);
            if (loading) {
                before = View();
            }
        }
        Report(before);
    }

    static void Report(List<string[]> before) {
        // A multiset difference on the path column: each line seen now removes one equal line from
        // gone. With A, A before and A now, one "- A" is printed. A moved or changed object shows
        // as both - and +.
        List<string> gone = before.Select(l => l[1]).ToList();
        List<string> came = View().Select(l => l[1]).Where(l => !gone.Remove(l)).ToList();
        gone.ForEach(l => Console.WriteLine("- " + l));
        came.ForEach(l => Console.WriteLine("+ " + l));
    }

    /// <summary>
    /// What a player sees, a line an active object: indented under its parent, and with its path.
    /// </summary>
    static List<string[]> View() {
        var lines = new List<string[]>();
        foreach (GameObject g in SceneManager.roots) {
            See(g, "", "  ", lines);
        }
        return lines;
    }

    static void See(GameObject g, string path, string indent, List<string[]> lines) {
        // An inactive object hides its whole subtree, since its children are never visited.
        if (!g.activeSelf) {
            return;
        }
        Vector3 at = g.transform.localPosition;
        // Shown only when x or y is nonzero, to at most two decimals: (-5/3, -2/3) reads " at
        // (-1.67, -0.67)". z is never shown.
        string seen = at.x != 0 || at.y != 0 ? $" at ({at.x:0.##}, {at.y:0.##})" : "";
        foreach (Component c in g.components) {
            seen += c switch {
                Text t => $" \"{t.text}\"",
                Image i => " " + Rgb(i.color),
                SpriteRenderer s => $" {s.sprite.name} {Rgb(s.color)}",
                AudioSource a when a.isPlaying => " playing " + a.clip.name,
                _ => ""
            };
        }
        // Column 0 is indented for look; column 1 carries the full path, so equal names under
        // different parents stay apart in Report.
        lines.Add(new[] { indent + g.name + seen, path + g.name + seen });
        foreach (Transform child in g.transform) {
            See(child.gameObject, path + g.name + "/", indent + "  ", lines);
        }
    }

    static string Rgb(Color c) {
        return $"rgb({c.r:0.##}, {c.g:0.##}, {c.b:0.##})";
    }

    /// <summary>
    /// Called from SceneManager.Step after the roots are cleared. That call sits outside Run's try,
    /// so the throw for an unknown scene leaves Run instead of printing "not understood".
    /// </summary>
    static void Build(string scene) {
        Console.WriteLine("== " + scene + " ==");
        if (scene == "Main_Menu") {
            MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
            menu.credits = Make("Credits");
            menu.credits.SetActive(false);
        }
        else if (scene == "Test_Teambuilder") {
            GameObject controller = Make("TeamController");
            controller.tag = "GameController";
            TeamController teams = controller.AddComponent<TeamController>();
            GameObject canvas = Make("Canvas");
            teams.repText = Make("Reputation", canvas).AddComponent<Text>();
            teams.roundText = Make("Round", canvas).AddComponent<Text>();
            teams.blueTeam = Make("Blue", canvas);
            teams.blueTeam.AddComponent<TeamZone>();
            teams.redTeam = Make("Red", canvas);
            teams.redTeam.AddComponent<TeamZone>();
            teams.store = Make("Store", canvas);
            // One shop prefab per unit row, with the row index passed on as the unit ID.
            teams.storeObjects = units.Select((u, id) => ShopPrefab(u.name, u.minimumReputation, id)).ToList();
            teams.gate = Make("Gate").AddComponent<Gate>();
            teams.gate.teams = teams;
            teams.PauseMenu = Make("PauseMenu");
            teams.PauseMenu.SetActive(false);
            Music();
        }
        else if (scene == "Fight_Scene") {
            FightController fight = Make("FightController").AddComponent<FightController>();
            fight.blueTeam = TeamObject("Blue", true, -6);
            fight.redTeam = TeamObject("Red", false, 6);
            fight.prefabs = Enumerable.Range(0, units.Length).Select(CombatantPrefab).ToList();
            fight.width = 10;
            Fight_Scene_UI ui = Make("FightUI").AddComponent<Fight_Scene_UI>();
            ui.fightEndDialog = Make("FightEndDialog");
            ui.PauseMenu = Make("PauseMenu");
            ui.PauseMenu.SetActive(false);
            Music();
        }
        else {
            throw new ArgumentException("no scene " + scene);
        }
    }

    static GameObject Make(string name, GameObject parent = null) {
        var g = new GameObject(name);
        if (parent != null) {
            g.transform.SetParent(parent.transform);
        }
        return g;
    }

    /// <summary>
    /// A template outside the running scene.
    /// </summary>
    static GameObject Prefab(string name) {
        GameObject g = Make(name);
        // Off the roots, the template is neither shown by View nor started or updated by Step,
        // which both walk only the roots.
        SceneManager.roots.Remove(g);
        return g;
    }

    static GameObject ShopPrefab(string name, int minimumReputation, int id) {
        GameObject shop = Prefab(name);
        shop.AddComponent<Image>();
        ShopUnit unit = shop.AddComponent<ShopUnit>();
        unit.minimumReputation = minimumReputation;
        unit.quantityText = Make("Quantity", shop).AddComponent<Text>();
        // A second, separate template that is not parented to the shop entry; it carries the unit
        // ID, a CanvasGroup and an Image.
        unit.child = Prefab(name);
        unit.child.AddComponent<UnitToken>().unitID = id;
        unit.child.AddComponent<CanvasGroup>();
        unit.child.AddComponent<Image>();
        return shop;
    }

    static GameObject TeamObject(string name, bool isBlue, float x) {
        GameObject g = Make(name);
        g.transform.localPosition = new Vector3(x, 0, 0);
        Team team = g.AddComponent<Team>();
        team.isBlue = isBlue;
        team.combatants = new List<Combatant>();
        return g;
    }

    static GameObject CombatantPrefab(int id) {
        GameObject g = Prefab(units[id].name);
        g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = units[id].name };
        Combatant c = g.AddComponent<Combatant>();
        (_, _, c.maxHp, c.dice, c.attackSpeed, c.critChance) = units[id];
        c.isBard = id == 1;
        c.isPrisoner = id == 2;
        c.isDummy = id == 3;
        c.deadSprite = new Sprite { name = "Dead" };
        Make("Critstars", g).AddComponent<ParticleSystem>();
        return g;
    }

    static void Music() {
        GameObject music = Make("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicManager>().musicAvailable = Enumerable.Range(1, 9).Select(i => new AudioClip { name = "Song" + i }).ToList();
    }
}
