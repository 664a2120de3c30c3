// The player: the host's part of the engine. It registers the build list, builds each scene in code,
// loads scene 0, then runs one frame after each typed command and prints the screen.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Player {

    public static void Main() {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            try {
                Do(line);
            } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
                // Only parse errors and missing words land here. For example, "move Car 1 2" lacks
                // the z word and throws IndexOutOfRangeException at w[4]. The line is then skipped
                // and no frame runs; other exceptions are not caught here.
                Console.WriteLine("cannot read: " + line);
            }
        }
    }

    /// <summary>
    /// The order of the build list sets the scene indices: Menu is 0 and is loaded first, and
    /// Level1 is 1. Screen looks names up by Application.loadedLevel, so moving an entry changes
    /// both what LoadLevel(int) loads and which name is printed.
    /// </summary>
    public static void Start() {
        // Reset destroys every object, DontDestroyOnLoad ones included. Clear drops the old list,
        // so Start can run again without doubling the entries.
        Engine.Reset();
        Engine.scenes.Clear();
        Engine.scenes.Add(("Menu", Menu));
        // Each level entry is a lambda, so the build runs only when the scene is loaded and each
        // level gets its own time: Level1 gets 60 and Level2 gets 12.
        Engine.scenes.Add(("Level1", () => Level(60)));
        Engine.scenes.Add(("Level2", () => Level(12)));
        Engine.scenes.Add(("LevelSelection", LevelMap));
        Engine.scenes.Add(("VehicleSelection", Garage));
        Engine.Load(0);
        // Load only wakes the new scene. This first frame is where its Start methods run, before
        // the first screen is printed.
        FrameAndScreen();
    }

    /// <summary>Carries out one typed command, runs one frame and prints the screen.</summary>
    public static void Do(string line) {
        // Empty entries are dropped, so "  wait   1" gives ["wait", "1"]. w[0] is the command, and
        // w[1] is usually an object or key name.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // The lookup sees only objects active in the hierarchy. Inactive ones, such as prefabs,
        // give null, and then "move" or "show" reports that there is no active object.
        var g = w.Length > 1 ? GameObject.Find(w[1]) : null;
        // "key" parses the key name case-insensitively and queues it for the next frame; an
        // unknown key name falls through to Press, with "key" as the method. "wait 1" runs
        // Math.Round(1 / 0.02) = 50 frames before the usual one below, and ignores any scene load
        // among them. Any other word is treated as a button name.
        if (w[0] == "key" && Enum.TryParse(w[1], true, out KeyCode key)) Input.Press(key);
        else if (w[0] == "wait") for (var i = Math.Round(double.Parse(w[1]) / Time.deltaTime); i > 0; i--) Engine.Frame();
        else if (w[0] == "move" && g) g.transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]));
        else if (w[0] == "show" && g) Show(g);
        else if (w[0] == "move" || w[0] == "show") Console.WriteLine("no active object " + w[1]);
        else Press(w[0], w.Length > 1 ? w[1] : null);
        // Every command advances the game by at least one frame, even one that only printed
        // something. This is the frame in which a key queued above reads as down.
        FrameAndScreen();
    }

    // The screen shows a newly loaded scene after its first frame.
    static void FrameAndScreen() {
        // Frame returns true when a scene load ended it. Load does not run Start methods, so the
        // second frame runs them, and the printed Canvas is the new scene's after its Start.
        if (Engine.Frame()) Engine.Frame();
        Screen();
    }

    // A button: the named public method of the first active script that has it.
    static void Press(string method, string arg) {
        // Scripts are searched over active objects only: first in object creation order, then in
        // component order. DeclaredOnly skips inherited methods, so MonoBehaviour's own Invoke
        // cannot be pressed, and neither can a method a script only inherits from a base script.
        foreach (var script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) {
            var m = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (m == null) continue;
            try {
                // A parameterless method is called with no arguments. Otherwise the command's
                // second word, or null if there was none, is passed as its single argument.
                m.Invoke(script, m.GetParameters().Length == 0 ? null : new object[] { arg });
            } catch (TargetInvocationException e) {
                // An exception thrown inside the method is logged like a Unity script error, and
                // the press still counts as answered.
                Debug.LogError(e.InnerException);
            }
            return;
        }
        Console.WriteLine("nothing answers " + method);
    }

    static void Show(GameObject g) {
        var t = g.transform;
        // Position and facing are world values. Facing is the local forward (0, 0, 1) rotated by
        // the object's world rotation, so an unrotated object shows (0, 0, 1).
        var s = g.name + ": at " + t.position + " facing " + t.TransformDirection(Vector3.forward) + " parent " + (t.parent ? t.parent.gameObject.name : "none");
        // GetComponentInChildren checks the object itself first, then its active children depth
        // first, so a zombie's Animator on its Body child is found.
        if (g.GetComponentInChildren<Animator>() is Animator a) s += " animator " + a.state;
        if (g.GetComponentInChildren<SpriteRenderer>() is SpriteRenderer r) s += " renderer " + (r.enabled ? "on" : "off");
        if (g.GetComponent<AudioSource>() is AudioSource au) s += " sound " + (au.isPlaying ? "playing" : "stopped");
        if (g.GetComponent<NavMeshAgent>() is NavMeshAgent n) s += " agent " + (n.isStopped ? "stopped" : "moving");
        if (g.GetComponent<Image>() is Image i) s += " color " + i.color;
        Console.WriteLine(s);
    }

    static void Screen() {
        if (Engine.quit) {
            Console.WriteLine("[quit]");
            return;
        }
        // The bracketed name is the build list name at the loaded index, e.g. "[Menu]" right after
        // Start.
        Console.WriteLine("[" + Engine.scenes[Application.loadedLevel].name + "]");
        // Only the first active object named Canvas is listed. Each built scene makes exactly one,
        // as a root.
        var canvas = GameObject.Find("Canvas");
        if (canvas) List(canvas.transform, "  ");
    }

    static void List(Transform t, string indent) {
        for (int i = 0; i < t.childCount; i++) {
            var c = t.GetChild(i).gameObject;
            // An inactive child hides its whole subtree. activeSelf is enough here because the
            // recursion only reaches children of objects already shown.
            if (!c.activeSelf) continue;
            var text = c.GetComponent<Text>();
            Console.WriteLine(indent + c.name + (text ? ": " + text.text : ""));
            List(c.transform, indent + "  ");
        }
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged") {
        var g = new GameObject(name) { tag = tag };
        // Setting parent keeps the world position, which is still zero at this point, so the
        // coordinates are applied afterwards as local ones. For example, Gun at (0, 1, 0) under
        // Car at (0, 0.5, 0) sits at world height 1.5.
        g.transform.parent = parent ? parent.transform : null;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static GameObject Ui(string name, GameObject parent, bool active = true) {
        var g = Obj(name, parent);
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, GameObject parent) => Ui(name, parent).AddComponent<Text>();

    /// <summary>
    /// A prefab is an inactive root, so Find and the frame loop ignore it until Instantiate copies
    /// it, and the copy comes out active.
    /// </summary>
    static GameObject Prefab(string name) => Ui(name, null, false);

    static void Box(GameObject g, float x, float y, float z, bool trigger = false) {
        var b = g.AddComponent<BoxCollider>();
        b.size = new Vector3(x, y, z);
        // A trigger box only reports overlaps and is skipped by Physics.Raycast. A trigger meets
        // another box when either side carries a Rigidbody, while two solid boxes need a
        // non-kinematic one.
        b.isTrigger = trigger;
    }

    static GameObject Sounding(GameObject g) {
        g.AddComponent<AudioSource>();
        return g;
    }

    static void Menu() {
        Obj("AdsManager").AddComponent<AdsManager>();
        var canvas = Obj("Canvas");
        var title = Sounding(Obj("TitleMenu")).AddComponent<TitleMenu>();
        // The dialogs start hidden, so the first screen lists only MusicStopped under Canvas.
        title.exitDialog = Ui("ExitDialog", canvas, false);
        title.loading = Ui("Loading", canvas, false);
        Sounding(Obj("BGMusic")).AddComponent<BGMusic>().stopped = Ui("MusicStopped", canvas).AddComponent<Image>();
    }

    static void LevelMap() {
        Obj("AdsManager").AddComponent<AdsManager>();
        var canvas = Obj("Canvas");
        var map = Sounding(Obj("LevelSelection")).AddComponent<LevelSelection>();
        map.earningText = Label("Total", canvas);
        map.loadingImage = Ui("Loading", canvas, false);
        // There are three level buttons, Level1 to Level3. Each holds a lock child and a Text
        // labelled with its number, so the screen shows "Level1", then "lock" and "Text: 1" nested
        // beneath it.
        map.levels = new Button[3];
        for (int i = 0; i < 3; i++) {
            var b = Ui("Level" + (i + 1), canvas);
            b.AddComponent<Image>();
            Ui("lock", b);
            Label("Text", b).text = (i + 1).ToString();
            map.levels[i] = b.AddComponent<Button>();
        }
    }

    static void Garage() {
        var canvas = Obj("Canvas");
        var garage = Sounding(Obj("VehicleSeletion")).AddComponent<VehicleSeletion>();
        garage.loading = Ui("Loading", canvas, false);
        garage.earningText = Label("Earning", canvas);
        var shop = Obj("VehicleSelect").AddComponent<VehicleSelect>();
        string[] names = { "Jeep", "Truck", "Tank" };
        // The vehicle objects are roots outside the Canvas, so they never appear in the screen
        // listing; the Select, Lock and info labels do.
        shop.vehicles = names.Select(n => Obj(n)).ToArray();
        var states = Ui("Vehicle", canvas);
        shop.stateAnim = states.AddComponent<Animator>();
        shop.states = names.Select(n => {
            var label = Label(n + "Info", states);
            label.text = n;
            return label.gameObject;
        }).ToArray();
        // Prices are indexed like names: Jeep 0, Truck 500, Tank 1000.
        shop.price = new[] { 0, 500, 1000 };
        shop.priceTxt = Label("Price", canvas);
        shop.lockImg = Ui("Lock", canvas);
        shop.SelButton = Ui("Select", canvas);
        shop.cashDialog = Ui("CashDialog", canvas);
        shop.selectedText = Ui("Selected", canvas);
    }

    // Level1 and Level2; they differ in the time given. The zombies walk across the gun's sight.
    static void Level(float time) {
        Obj("AdsManager").AddComponent<AdsManager>();
        var canvas = Obj("Canvas");
        var gm = Sounding(Obj("GameManager")).AddComponent<GameManager>();
        gm.maxtime = time;
        gm.timeText = Label("Time", canvas);
        gm.targetText = Label("Targets", canvas);
        gm.coinText = Label("Coins", canvas);
        gm.objectiveDialog = Ui("ObjectiveDialog", canvas);
        gm.pauseDialog = Ui("PauseDialog", canvas);
        gm.exitDialog = Ui("ExitDialog", canvas, false);
        gm.failedDialog = Ui("FailedDialog", canvas, false);
        gm.passedDialog = Ui("PassedDialog", canvas, false);
        gm.earningText = Label("Earning", gm.passedDialog);
        gm.timeBonusText = Label("TimeBonus", gm.passedDialog);
        gm.totalEarningText = Label("TotalEarning", gm.passedDialog);
        gm.menuBgi = Ui("MenuBackground", canvas, false);
        gm.loading = Ui("Loading", canvas, false);

        // The Bullet tag is set on the prefab so that every copy inherits it through Copy. The
        // trigger box and Rigidbody let copies report trigger contacts.
        var bullet = Prefab("Bullet");
        bullet.tag = "Bullet";
        var shot = bullet.AddComponent<Bullet>();
        shot.blood = Prefab("Blood");
        shot.groundEffect = Prefab("GroundEffect");
        bullet.AddComponent<Rigidbody>();
        Box(bullet, 0.2f, 0.2f, 4, true);

        var car = Obj("Car", null, 0, 0.5f, 0, "Car");
        car.AddComponent<Rigidbody>();
        Box(car, 2, 1, 4);
        var gunObj = Sounding(Obj("Gun", car, 0, 1, 0));
        var gun = gunObj.AddComponent<Gun>();
        gun.bullet = bullet;
        gun.muzzle = Prefab("Muzzle");
        // Origin sits 3 units ahead of the gun, at world (0, 1.5, 3). That lies outside the car's
        // box, whose far face is at z = 2.
        gun.origin = Obj("Origin", gunObj, 0, 0, 3);

        for (int i = 1; i <= 2; i++) {
            // Zombie i stands at (1 + i, 1, 20 + 20i), so Zombie1 is at (2, 1, 40) and Zombie2 at
            // (3, 1, 60). Each gets its own AudioSource through Sounding.
            var zombie = Sounding(Obj("Zombie" + i, null, 1 + i, 1, 20 + 20 * i, "Zombie"));
            zombie.AddComponent<Zombie>().blood = shot.blood;
            zombie.AddComponent<NavMeshAgent>().speed = 2;
            // Kinematic bodies are not moved by velocity in the physics step, but they still count
            // for trigger contacts. The car's non-kinematic body is what lets its solid box meet a
            // zombie's.
            zombie.AddComponent<Rigidbody>().isKinematic = true;
            Box(zombie, 1, 2, 1);
            var body = Obj("Body", zombie);
            body.AddComponent<Animator>();
            body.AddComponent<SpriteRenderer>();
        }
        var target = Obj("Target", null, -6, 1, 10, "Target");
        target.AddComponent<Target>();
        Box(target, 4, 2, 2, true);
        // The wall at z = 100 is a solid box 40 wide, so a raycast along z from near the car stops
        // there.
        Box(Obj("Wall", null, 0, 1, 100), 40, 10, 1);

        var lift = Obj("ForkLift", null, 20, 0.5f, 0).AddComponent<ForkLift>();
        lift.buttons = Ui("LiftButtons", canvas, false);
        var fork = Obj("Fork", lift.gameObject, 0, 0, 2, "ForkLift");
        fork.AddComponent<Fork>();
        // Fork poses are local positions. At 2 units a second, the Animator takes 1 s, or 50
        // frames, to move between Down and Up.
        var poses = fork.AddComponent<Animator>().poses;
        poses["Up"] = new Vector3(0, 2, 2);
        poses["Down"] = new Vector3(0, 0, 2);
        Box(fork, 2, 0.5f, 2, true);
        Obj("Arrow", null, 0, 5, 0).AddComponent<Arrow>();

        Obj("PlayerPointer").AddComponent<PlayerPointer>();
        var pointer = Obj("TargetPointer");
        pointer.AddComponent<TargetPointer>();
        Obj("Icon", pointer).AddComponent<SpriteRenderer>();
        Obj("Park1", null, -10, 0, 20);
        Obj("Park2", null, 10, 0, 20);
        Obj("Player", null, 0, 2, 0, "Player");
        Obj("CameraSwitch").AddComponent<SwitchCamera>();

        var path = Obj("Path");
        Obj("Waypoint1", path, -20, 1, 10);
        Obj("Waypoint2", path, -20, 1, -10);
        // The walker starts midway between its two waypoints, which are children of Path at z = 10
        // and z = -10.
        var walker = Obj("Walker", null, -20, 1, 0, "Ped");
        walker.AddComponent<NavMeshAgent>().speed = 2;
        walker.AddComponent<Rigidbody>();
        Box(walker, 1, 2, 1);
        walker.AddComponent<Wandering>().path = path.transform;

        var traffic = Obj("TrafficCar", null, 30, 0.5f, 0);
        var npc = traffic.AddComponent<NPCar>();
        npc.speed = 360;
        npc.wheel1 = Obj("Wheel1", traffic).transform;
        npc.wheel2 = Obj("Wheel2", traffic).transform;
        npc.wheel3 = Obj("Wheel3", traffic).transform;
        npc.wheel4 = Obj("Wheel4", traffic).transform;
        Obj("ScreenCap").AddComponent<ScreenCap>();
    }
}
