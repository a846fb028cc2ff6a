// The host, doing what Unity and the game's scenes would: builds scene 0 (the main menu) and the maze
// levels 1-3 the way the editor would, runs the frames in real time, and reads commands from
// standard input: a shown button's name clicks it, "gyro Z" sets the gyro's z rate, anything else is
// a key or button pressed for one frame. End of input quits.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene into the engine's object list and drives the game from the console. Main
/// passes at most one standard-input line per frame to Command, which clicks a button, sets the
/// gyro rate or marks a key as pressed, then advances the engine by the real time elapsed.
/// Engine.Build points at Build, so a load requested during a frame is built at that frame's end.
/// Build first resets the shared player, buttons and shown fields, so commands and the status line
/// follow only the current scene.
/// </summary>
public static class Program
{
    // The maze of every level: # a wall, P the player's cell, E the exit.
    static readonly string[] map =
    {
        "#######",
        "#P....#",
        "#.###.#",
        "#.#E..#",
        "#######",
    };

    public static Player player;
    static Transform view;
    static List<(string name, GameObject panel, Action click)> buttons = new List<(string, GameObject, Action)>();
    static string shown;

    static Program()
    {
        Engine.Build = Build;
        // As Unity's console does, an exception that ends a script's own thread is logged, and play goes on.
        ExceptionHandling.SetUnhandledExceptionHandler(e =>
        {
            Debug.Log(e.GetType().Name + ": " + e.Message);
            return true;
        });
    }

    public static void Build(int scene)
    {
        Engine.Clear(scene);
        buttons.Clear();
        player = null;
        shown = null;
        var loader = new GameObject("Scene loader").AddComponent<LoadSceneOnClick>();
        if (scene == 0)
        {
            Panel("Main menu", true, ("Play", () => loader.LoadByIndex(1)), ("Quit", loader.gameObject.AddComponent<QuitOnClick>().Quit));
            return;
        }
        GameObject body = null;
        // Each cell other than '.' becomes a 1 by 1 box at (x, -row), so rows run downward: P at
        // row 1, column 1 sits at (1, -1) and E at (3, -3); only the exit is a trigger.
        for (int row = 0; row < map.Length; row++)
            for (int x = 0; x < map[row].Length; x++)
                if (map[row][x] != '.')
                {
                    var box = new GameObject(map[row][x] == '#' ? "Wall" : map[row][x] == 'E' ? "Exit" : "Player").AddComponent<BoxCollider2D>();
                    box.transform.position = new Vector3(x, -row);
                    box.isTrigger = map[row][x] == 'E';
                    if (box.isTrigger) box.gameObject.AddComponent<EndGame>();
                    if (map[row][x] == 'P') body = box.gameObject;
                }
        // At 0.8 the player's half-size and a neighbour's add to 0.9, below the 1-unit cell
        // spacing, so it overlaps another box only within 0.9 of that box's centre, such as the
        // exit cell it stands on.
        body.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        body.AddComponent<SpriteRenderer>();
        player = body.AddComponent<Player>();
        player.test = false;
        // Each AudioClip field gets a 0.5-second clip named after the field, so the clip name
        // shows which field played.
        foreach (var field in typeof(Player).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(player, new AudioClip { name = field.Name, length = 0.5f });
        player.playerAudio = body.AddComponent<AudioSource>();
        player.soundEffects = body.AddComponent<AudioSource>();
        player.backgroundSource = body.AddComponent<AudioSource>();
        player.backgroundSource.clip = player.backgroundMusic;
        player.backgroundSource.loop = true;
        player.backgroundSource.Play();
        var merg = body.AddComponent<Merg>();
        merg.player = player;
        body.AddComponent<Movement>();
        player.score = new GameObject("Health").AddComponent<Text>();
        player.score.text = "HEALTH : 5";
        var control = new GameObject("Control").AddComponent<ControlScript>();
        control.merg = merg;
        player.controlPanel = Panel("Control panel", true, ("Connect", control.connect), ("Calibrate", control.calibrate), ("Disconnect", control.disconnect));
        player.victoryMenu = Panel("Victory menu", false, ("Next", loader.nextLevel), ("Menu", () => loader.LoadByIndex(0)));
        player.gameOverMenu = Panel("Game over menu", false, ("Restart", loader.restart), ("Menu", () => loader.LoadByIndex(0)));
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.player = body;
        camera.offset = new Vector3(0, 0, -10);
        view = camera.transform;
        view.position = body.transform.position + camera.offset;
    }

    static GameObject Panel(string name, bool active, params (string name, Action click)[] clicks)
    {
        // Naming the panel after its buttons makes SetActive's console line list what can be
        // typed, e.g. "Main menu (Play, Quit) shown".
        var panel = new GameObject(name + " (" + string.Join(", ", clicks.Select(c => c.name)) + ")");
        panel.SetActive(active);
        foreach (var (button, click) in clicks) buttons.Add((button, panel, click));
        return panel;
    }

    public static void Command(string line)
    {
        if (line == null)
        {
            Application.Quit();
            return;
        }
        // Buttons are tried in the order added and only on shown panels, so a shared name such as
        // Menu reaches the panel on screen, and a hidden button's name falls through to the key
        // case.
        foreach (var (name, panel, click) in buttons)
            if (name == line && panel.activeSelf)
            {
                click();
                return;
            }
        // "gyro 2" sets a z rate of 2; any other line is the key pressed, which the engine clears
        // at the end of the next frame.
        if (line.StartsWith("gyro ")) Input.gyro.rotationRateUnbiased = new Vector3(0, 0, float.Parse(line.Substring(5)));
        else Engine.Pressed = line;
    }

    static string Cell(Vector3 p) => $"({p.x:0}, {p.y:0})";

    public static void Main()
    {
        var lines = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            do lines.Enqueue(line = Console.ReadLine()); while (line != null);
        }) { IsBackground = true }.Start();
        Build(0);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (Engine.Running)
        {
            // Passing wall-clock time minus Time.time keeps game time in step with real time even
            // when a frame runs late.
            Thread.Sleep(20);
            if (lines.TryDequeue(out var line)) Command(line);
            Engine.Frame((float)clock.Elapsed.TotalSeconds - Time.time);
            if (player == null) continue;
            // z over 90, rounded, picks the facing: 0 up, 90 left, 180 down, 270 right; 359 rounds
            // to 4, which the modulo turns back to up.
            var now = "player at " + Cell(player.transform.position) + " facing " + new[] { "up", "left", "down", "right" }[(int)MathF.Round(player.transform.eulerAngles.z / 90) % 4]
                + ", camera over " + Cell(view.position);
            if (now != shown) Console.WriteLine(shown = now);
        }
    }
}
