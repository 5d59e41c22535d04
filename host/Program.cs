// The host: does Unity's part for the game's scripts. It makes the main scene's root objects,
// runs the player loop in simulated time, and reads typed commands that stand in for the touch
// screen and the display (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the game's scripts from text commands: StartScene empties the engine and adds the root
/// objects, Run turns one line into pointer events, a key press, a broadcast message or simulated
/// frames, and Main feeds standard input through Run until a quit. Clicks and drags find their
/// target by name with FindObject and aim at its middle with Centre. The event system only queues
/// them, so Run then steps enough frames to deliver each one.
/// </summary>
public static class Host
{
    /// <summary>A new start: an empty scene holding the main scene's root objects.</summary>
    public static void StartScene()
    {
        // So that decimal numbers parse and print with a dot on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Reset comes first, so calling StartScene again gives a fresh start instead of a second
        // set of root objects.
        Engine.Reset();
        new GameObject("AdfurikunMovieRewardUtility").AddComponent<AdfurikunMovieRewardUtility>();
        new GameObject("GameApplication").AddComponent<GameApplication>();
    }

    /// <summary>Runs one command; returns what it prints.</summary>
    public static List<string> Run(string line)
    {
        var output = new List<string>();
        line = line.Trim();
        // The verb is the text before the first space and the argument is the trimmed rest: "drag
        // A > B" gives verb "drag" and argument "A > B".
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "":
                break;
            case "wait":
                // "wait 0.5" runs 30 frames of 1/60 s; a missing or malformed number throws from
                // float.Parse and is not caught here.
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "click":
            {
                var target = FindObject(arg);
                if (target == null) { output.Add("nothing named " + arg); break; }
                var point = Centre(target);
                EventSystem.PointerDown(point);
                EventSystem.PointerUp(point);
                // The event system delivers one queued action per frame, so down and up need these
                // two frames before the next command.
                Engine.Run(2 * Engine.FrameTime);
                break;
            }
            case "drag":
            {
                var names = arg.Split('>');
                var from = FindObject(names[0].Trim());
                var to = names.Length > 1 ? FindObject(names[1].Trim()) : null;
                if (from == null || to == null) { output.Add("nothing named " + (from == null ? names[0].Trim() : arg)); break; }
                var point = Centre(to);
                EventSystem.PointerDown(Centre(from));
                EventSystem.PointerMove(point);
                EventSystem.PointerUp(point);
                Engine.Run(3 * Engine.FrameTime);
                break;
            }
            case "key":
                if (arg != "escape") { output.Add("unknown key " + arg); break; }
                Input.PressKey(KeyCode.Escape);
                Engine.Step();
                break;
            case "show":
                output.AddRange(Engine.Describe());
                break;
            case "pause":
            case "resume":
                Engine.Broadcast("OnApplicationPause", verb == "pause");
                Engine.Step();
                break;
            case "quit":
                Engine.Broadcast("OnApplicationQuit", null);
                break;
            default:
                output.Add("unknown command " + verb);
                break;
        }
        return output;
    }

    /// <summary>The active object of that name or path ending, "name#N" for the N-th of several.</summary>
    public static GameObject FindObject(string name)
    {
        int n = 1;
        int hash = name.LastIndexOf('#');
        // "OK#2" looks for "OK" and takes the second match.
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
        var found = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => t.gameObject.activeInHierarchy && PathOf(t).EndsWith(name) && (name.Contains("/") || t.name == name))
            .Select(t => t.gameObject).ToList();
        return n >= 1 && n <= found.Count ? found[n - 1] : null;
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    private static Vector2 Centre(GameObject go)
    {
        var corners = new Vector3[4];
        ((RectTransform)go.transform).GetWorldCorners(corners);
        // Corners 0 and 2 are the bottom-left and top-right, so their midpoint is the centre:
        // corners (0,0) and (100,40) give (50,20).
        return new Vector2((corners[0].x + corners[2].x) / 2, (corners[0].y + corners[2].y) / 2);
    }

    public static void Main()
    {
        StartScene();
        string line;
        bool quit = false;
        // The loop also ends when input runs out or the game sets Application.isQuitting; the quit
        // sent after it still brings OnApplicationQuit to the scripts.
        while (!quit && !Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            foreach (var l in Run(line)) Console.WriteLine(l);
            quit = line.Trim() == "quit";
        }
        if (!quit) Run("quit");
    }
}
