// The start: does the Unity host's part for the game in src/. It builds the scenes "mainmenu" and "main" from
// the game's classes, runs typed key frames and button clicks, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Reads commands until the quit flag is set or input ends: "&lt;frames&gt; [keys]" runs
    /// frames, "show" prints the screen, "click &lt;handler&gt;" presses a button, and any other
    /// line is echoed as unknown.
    /// </summary>
    public static void Main()
    {
        RegisterScenes();
        SceneManager.LoadScene("mainmenu");
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Key names must match KeyCode members exactly, case included; "5" alone runs five
            // frames with no keys, and a negative count runs none.
            if (words.Length > 0 && int.TryParse(words[0], out int frames) && words.Skip(1).All(w => Enum.IsDefined(typeof(KeyCode), w)))
                Run(frames, words.Skip(1).Select(w => Enum.Parse<KeyCode>(w)).ToArray());
            else if (line == "show")
                Show();
            else if (!(words.Length == 2 && words[0] == "click" && Click(words[1])))
                Console.WriteLine("unknown: " + line);
        }
    }

    /// <summary>
    /// Each frame is 0.02 s, so 50 frames make one second. Keys stay held in every frame, so a key
    /// counts as newly pressed only in the first one; pressing it again in a later Run needs a
    /// frame without it in between.
    /// </summary>
    public static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
            Host.Frame(0.02f, keys);
    }

    // Presses the active button wired to that handler.
    public static bool Click(string handler)
    {
        // Matches the name of the method the handler was made from, so "PlayButton" finds the
        // button wired to menu.PlayButton; only active, undestroyed objects are searched, and the
        // first match wins.
        Button button = Host.Running().Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b && b.onClick.Method.Name == handler);
        button?.onClick();
        // The bool is taken after the click, so a button whose handler destroyed it reports false.
        return button;
    }

    static void Show()
    {
        foreach (GameObject go in Host.Running())
        {
            string line = $"{go.name} {go.transform.position.x:0.00} {go.transform.position.y:0.00}";
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite)
                line += $" alpha={sprite.color.a * 255:0} size={sprite.size.x}x{sprite.size.y}";
            LineRenderer lineRenderer = go.GetComponent<LineRenderer>();
            if (lineRenderer && lineRenderer.positionCount > 0)
                line += " line=" + string.Join(" ", Enumerable.Range(0, lineRenderer.positionCount).Select(i => $"{lineRenderer.GetPosition(i).x:0.00},{lineRenderer.GetPosition(i).y:0.00}"));
            Slider slider = go.GetComponent<Slider>();
            if (slider)
                line += $" value={slider.value:0.00}";
            Text text = go.GetComponent<Text>();
            if (text)
                line += $" text=\"{text.text}\"";
            Image image = go.GetComponent<Image>();
            if (image)
                line += $" color={image.color.r},{image.color.g},{image.color.b}";
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// A builder runs on every LoadScene of its name, into a fresh object list; registering again
    /// replaces it, which lets each test call this.
    /// </summary>
    public static void RegisterScenes()
    {
        Host.Register("mainmenu", () =>
        {
            MenuScript menu = new GameObject("Menu").AddComponent<MenuScript>();
            new GameObject("PlayButton").AddComponent<Button>().onClick = menu.PlayButton;
            new GameObject("ExitButton").AddComponent<Button>().onClick = menu.ExitButton;
        });
        Host.Register("main", BuildMain);
    }

    /// <summary>
    /// Ground's top is at y 0 and the walls' inner faces are at x ±15. Creation order sets the
    /// indices the tests use (Bomb 0 at -4, Bomb 1 at 4, Pillar 0 to 3 at -12.5, -11, 11, 12.5) and
    /// the order in which behaviours get Start and Update.
    /// </summary>
    static void BuildMain()
    {
        Box("Ground", 0, -0.5f, 30, 1);
        Box("Wall", -15.5f, 5, 1, 10);
        Box("Wall", 15.5f, 5, 1, 10);
        PlayerController green = Player("Green", -6, KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S);
        PlayerController red = Player("Red", 6, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow);
        green.anotherPlayer = red;
        red.anotherPlayer = green;
        Broadcaster radioGreen = Radio("RadioGreen", -8), radioRed = Radio("RadioRed", 8);
        Box("Satellite", 0, 2, 1, 1, "connection");
        foreach (float x in new[] { -12.5f, -11, 11, 12.5f })
            PillarAt(x);
        BombAt(-4);
        BombAt(4);
        Box("Crate", -14, 0.5f, 1, 1, "destroyable");
        Box("Crate", 14, 0.5f, 1, 1, "destroyable");

        WorldController world = Place("World", 0, 0).AddComponent<WorldController>();
        radioGreen.WC = radioRed.WC = world;
        world.radioGreen = radioGreen.transform;
        world.radioRed = radioRed.transform;
        world.winSlider = Place("WinSlider", 0, 0).AddComponent<Slider>();
        world.winText = Place("WinText", 0, 0).AddComponent<Text>();
        world.winPanel = Place("WinPanel", 0, 0);
        world.winPanel.AddComponent<Image>();
        world.winPanel.AddComponent<Button>().onClick = world.MainMenu;
        // Host.Running skips an inactive object, so Show, Click and physics ignore the panel until
        // it is activated.
        world.winPanel.SetActive(false);
        // Templates stay outside the running scene, as prefabs do.
        world.stuffToRandomSpawn = new List<GameObject> { BombAt(0), PillarAt(0) };
        // The GameObject constructor already put both templates in the scene, so they are removed
        // here and neither update nor collide; Instantiate adds each copy back.
        Host.objects.RemoveAll(world.stuffToRandomSpawn.Contains);
        world.placesToRandomSpawn = new List<GameObject> { Place("SpawnPlace", -2, 5), Place("SpawnPlace", 2, 5) };
    }

    static GameObject Place(string name, float x, float y, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector2(x, y);
        return go;
    }

    /// <summary>
    /// Position is the box centre: a 1-high box at y 0.5 sits on the ground's top at 0.
    /// </summary>
    static GameObject Box(string name, float x, float y, float width, float height, string tag = "Untagged")
    {
        GameObject go = Place(name, x, y, tag);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    static PlayerController Player(string name, float x, KeyCode left, KeyCode right, KeyCode jump, KeyCode use)
    {
        GameObject go = Box(name, x, 0.5f, 1, 1, "player");
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<SpriteRenderer>();
        PlayerController player = go.AddComponent<PlayerController>();
        player.Move_left = left;
        player.Move_right = right;
        player.Jump = jump;
        player.Use = use;
        return player;
    }

    static Broadcaster Radio(string name, float x)
    {
        GameObject go = Box(name, x, 2, 1, 1, "connection");
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<LineRenderer>();
        return go.AddComponent<Broadcaster>();
    }

    static GameObject PillarAt(float x)
    {
        GameObject go = Box("Pillar", x, 0.5f, 0.5f, 1, "connection");
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Pillar>().broadcastRadius = 3;
        return go;
    }

    static GameObject BombAt(float x)
    {
        GameObject go = Place("Bomb", x, 0.25f);
        // Physics treats the circle as a 0.5 square, so at y 0.25 the bomb rests on the ground.
        go.AddComponent<CircleCollider2D>().radius = 0.25f;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BombScript>();
        return go;
    }
}
