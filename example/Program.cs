// The example: does the engine's part for the game's scripts. It builds the three scenes as the
// editor would have wired them (blank placeholder art), connects four DualShock 4 pad stand-ins,
// holds their buttons and axes as standard input says and prints what changes on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rewired;
using Rewired.ControllerExtensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
    public static readonly Joystick[] pads = { new Joystick(), new Joystick(), new Joystick(), new Joystick() };
    private static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
    private static readonly HashSet<GameObject> containers = new HashSet<GameObject>();

    public static void Main() {
        Start();
        Console.WriteLine(Screen());
        for (string line; !Application.quitting && (line = Console.ReadLine()) != null; ) {
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            Play(line);
            Console.WriteLine(Screen());
        }
        if (Application.quitting) Console.WriteLine("quit");
    }

    /// <summary>
    /// Connects the pads, registers the scenes and loads the menu.
    /// </summary>
    public static void Start() {
        ReInput.joysticks.Clear();
        ReInput.joysticks.AddRange(pads);
        Application.quitting = false;
        SceneManager.scenes["SceneAlpha"] = BuildMenu;
        SceneManager.scenes["SceneBeta"] = () => BuildArena(true);
        SceneManager.scenes["SceneGamma"] = () => BuildArena(false);
        SceneManager.LoadScene("SceneAlpha");
        SceneManager.Apply();
    }

    /// <summary>
    /// One input line, `N, P action, P axis=value, ...`: pad P holds those for N frames.
    /// </summary>
    public static void Play(string line) {
        string[] parts = line.Split(',');
        Dictionary<string, float>[] held = pads.Select(p => new Dictionary<string, float>()).ToArray();
        foreach (string part in parts.Skip(1)) {
            string[] words = part.Trim().Split(' ', 2), action = words[1].Split('=');
            held[int.Parse(words[0])][action[0]] = action.Length > 1 ? float.Parse(action[1], CultureInfo.InvariantCulture) : 1;
        }
        for (int frames = int.Parse(parts[0]); frames > 0 && !Application.quitting; frames--) {
            for (int p = 0; p < pads.Length; p++) pads[p].Hold(held[p]);
            SceneManager.Frame();
        }
    }

    /// <summary>
    /// The lines of the screen that changed since the last call.
    /// </summary>
    public static string Screen() {
        List<string> lines = new List<string>();
        if (shown.GetValueOrDefault("scene") != SceneManager.current) shown.Clear();
        Show("scene", SceneManager.current, lines);
        foreach (GameObject o in SceneManager.objects.Where(o => !containers.Contains(o.transform.parent?.gameObject))) {
            Show(Path(o), Describe(o), lines);
        }
        for (int p = 0; p < pads.Length; p++) {
            DualShock4Extension ds = pads[p].GetExtension<DualShock4Extension>();
            Show("pad " + p, $"vibration {ds.leftVibration:F2} {ds.rightVibration:F2}, light {ds.lightColor}", lines);
        }
        return string.Join("\n", lines);
    }

    private static void Show(string key, string text, List<string> lines) {
        if (shown.GetValueOrDefault(key) == text) return;
        shown[key] = text;
        lines.Add(key + ": " + text);
    }

    public static string Path(GameObject o) => o.transform.parent == null ? o.name : Path(o.transform.parent.gameObject) + "/" + o.name;

    private static string Describe(GameObject o) {
        if (!o.activeInHierarchy) return "hidden";
        string text = o.transform is RectTransform ? "" : $"at {o.transform.position} turned {o.transform.rotation.eulerAngles}";
        if (containers.Contains(o)) text += $", {o.transform.childCount} inside";
        foreach (Component c in o.components) {
            text += c switch {
                Text t => $", \"{t.text}\"",
                RawImage r => r.enabled ? ", " + r.texture : ", hidden image",
                Image i => i.enabled ? ", " + i.sprite : ", hidden image",
                Button => $", scale {o.transform.localScale.x:F2}",
                Animator a when a.bools.GetValueOrDefault("walking") => ", walking",
                AudioSource a when a.isPlaying => ", playing " + a.clip,
                _ => ""
            };
        }
        return text == "" ? "shown" : text.TrimStart(',', ' ');
    }

    private static GameObject Obj(string name, Transform parent = null, Vector3 at = default, string tag = "Untagged") {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent;
        o.transform.localPosition = at;
        return o;
    }

    private static GameObject Box(string name, Vector3 at, Vector3 size, string tag = "Untagged") {
        GameObject o = Obj(name, null, at, tag);
        o.transform.localScale = size;
        o.AddComponent<Collider>();
        return o;
    }

    private static T UI<T>(string name, Transform parent) where T : Component, new() {
        GameObject o = new GameObject(name);
        o.AddComponent<RectTransform>().parent = parent;
        return o.AddComponent<T>();
    }

    private static GameObject Container(string name) {
        GameObject o = Obj(name);
        containers.Add(o);
        return o;
    }

    private static GameObject Panel(string name, Transform hud, string text) {
        Text t = UI<Text>(name, hud);
        t.text = text;
        t.gameObject.SetActive(false);
        return t.gameObject;
    }

    // Prefabs are assets: not in the scene.
    private static Transform Prefab(string name, string tag = "Untagged") {
        GameObject o = Obj(name, tag: tag);
        SceneManager.objects.Remove(o);
        return o.transform;
    }

    private static T[] Art<T>(params string[] names) where T : UnityEngine.Object, new() => names.Select(n => new T { name = n }).ToArray();

    private static void BuildMusic() {
        Music music = Obj("Music").AddComponent<Music>();
        music.song = Art<AudioClip>("song")[0];
        music.audio = music.gameObject.AddComponent<AudioSource>();
    }

    private static void BuildMenu() {
        Obj("InputManager").AddComponent<InputManager>();
        Menu menu = Obj("Menu").AddComponent<Menu>();
        menu.playerId = 0;
        menu.buttons = new[] { UI<Button>("Play", menu.transform), UI<Button>("Exit", menu.transform) };
        BuildMusic();
    }

    /// <summary>
    /// The arena with both characters: the tutorial (SceneBeta) or the match (SceneGamma).
    /// </summary>
    private static void BuildArena(bool tutorial) {
        containers.Clear();
        Obj("InputManager").AddComponent<InputManager>();
        mapManager map = Obj("mapManager").AddComponent<mapManager>();
        map.tutorial = tutorial;
        map.paintingContainer = Container("paintings");
        map.sculptureContainer = Container("sculptures");
        map.bulletContainer = Container("bullets");
        map.spawnPoints = new[] { new Vector3(0, 0, -7), new Vector3(0, 0, 7), new Vector3(-7, 0, 0), new Vector3(7, 0, 0) };

        groundBehavior ground = Box("ground", new Vector3(0, 0, 0), new Vector3(21, 1, 21), "Ground").AddComponent<groundBehavior>();
        ground.map = map;
        ground.objContainer = map.sculptureContainer;
        ground.sculpturePrefabs = new[] { Prefab("sculpture A"), Prefab("sculpture B") };
        Transform[] paintings = { Prefab("painting A"), Prefab("painting B") };
        foreach ((string side, float x, float z) in new[] { ("north", 0f, 10f), ("south", 0f, -10f), ("east", 10f, 0f), ("west", -10f, 0f) }) {
            wallBehavior wall = Box("wall " + side, new Vector3(x, 4, z), new Vector3(x == 0 ? 21 : 1, 8, z == 0 ? 21 : 1)).AddComponent<wallBehavior>();
            wall.map = map;
            wall.objContainer = map.paintingContainer;
            wall.paintingsPrefabs = paintings;
        }
        Box("stairs", new Vector3(6, 1.25f, -7), new Vector3(3, 1.5f, 3), "stairs");

        Transform bullet = Prefab("bullet", "Bullet");
        bullet.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        bullet.gameObject.AddComponent<Rigidbody>();
        bullet.gameObject.AddComponent<Collider>();
        bullet.gameObject.AddComponent<bulletBehavior>();

        Transform hud = Obj("hud").transform;
        PlayerMovement[] moves = new PlayerMovement[2];
        PlayerActions[] actions = new PlayerActions[2];
        for (int k = 0; k < 2; k++) {
            Transform root = Obj("character" + k, null, map.spawnPoints[k]).transform;
            root.rotation = Quaternion.Euler(new Vector3(0, 180 * k, 0));

            GameObject body = Obj("body", root, new Vector3(0, 1.73f, 0), "Character");
            body.transform.localScale = new Vector3(1, 2.46f, 1);
            body.AddComponent<Rigidbody>();
            body.AddComponent<Collider>();
            PlayerMovement move = moves[k] = body.AddComponent<PlayerMovement>();
            move.playerId = 2 * k;
            move.mapManager = map;
            move.anima = body.AddComponent<Animator>();
            move.walkVelocity = 4;
            move.runningVelocity = 8;
            move.rotationVelocity = 2;
            move.legs = Obj("legs", body.transform, new Vector3(0, -0.8f, 0));
            move.life = 2;
            move.life1 = UI<RawImage>("life 1 of character" + k, hud);
            move.life2 = UI<RawImage>("life 2 of character" + k, hud);
            move.life1.texture = move.life2.texture = Art<Texture>("heart")[0];

            GameObject head = move.head = Obj("head", root, new Vector3(0, 2.75f, 0));
            PlayerActions action = actions[k] = head.AddComponent<PlayerActions>();
            action.mapManager = map;
            action.playerId = 2 * k + 1;
            action.characterId = k;
            action.rotationVelocity = 2;
            action.mainCam = Obj("camera", head.transform, new Vector3(0, 1, -4)).AddComponent<Camera>();
            action.looked = Obj("looked", head.transform, new Vector3(0, 0, 5));
            action.bulletsCount = 12;
            action.bulletsWait = 2;
            action.state = Art<Texture>("charge 0", "charge 1", "charge 2");
            action.activeCharge = UI<RawImage>("charge of character" + k, hud);

            Temp gun = move.gun = action.gun = Obj("gun" + k, head.transform, new Vector3(0, -0.5f, 1)).AddComponent<Temp>();
            action.gunObject = gun.gameObject;
            gun.name = "gun" + k;
            gun.mapManager = map;
            gun.bullet = bullet;
            gun.objContainer = map.bulletContainer;
            gun.force = 1000;
            gun.player = head;
        }
        map.p1 = Panel("countdown 1", hud, "");
        map.p2 = Panel("countdown 2", hud, "");
        map.t1 = UI<Text>("t1", map.p1.transform);
        map.t2 = UI<Text>("t2", map.p2.transform);

        if (tutorial) {
            tutorial tuto = Obj("tutorial").AddComponent<tutorial>();
            tuto.player1Mov = moves[0];
            tuto.player2Mov = moves[1];
            tuto.player1Ac = actions[0];
            tuto.player2Ac = actions[1];
            tuto.container = UI<Image>("slide", hud);
            tuto.container2 = UI<Image>("step", hud);
            tuto.container3 = UI<Image>("practice", hud);
            tuto.container2.enabled = tuto.container3.enabled = false;
            tuto.container3.sprite = Art<Sprite>("practice")[0];
            tuto.spriteList = Art<Sprite>("slide 0", "slide 1", "slide 2", "slide 3", "slide 4");
            tuto.confirmExitTuto = UI<Text>("confirm exit", hud).gameObject;
            tuto.confirmExitTuto.GetComponent<Text>().text = "all hold triangle to play";
        } else {
            map.gameTime = 90;
            map.chronometer = UI<Text>("chronometer", hud);
            map.firstWinner = Panel("first winner", hud, "character0 wins");
            map.secondWinner = Panel("second winner", hud, "character1 wins");
            map.tie = Panel("tie", hud, "tie");
            BuildMusic();
            GameObject spectator = Obj("spectator", null, new Vector3(0, 12, -12));
            spectator.AddComponent<Camera>();
            spectator.AddComponent<CameraBehaviour>().player = moves[0].gameObject;
        }
    }
}
