// The start: the console player stands in for the phone. Its screen is `show`, its finger the
// pointer that `click` and `drag` move; it runs the stand-in engine one simulated frame at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Player
{
    readonly TextWriter output;

    /// <summary>Starts the game afresh on the given PlayerPrefs file and runs its first second.</summary>
    public Player(string playerPrefsFile, TextWriter output)
    {
        this.output = output;
        Console.SetOut(output);
        Scenes.Register();
        Engine.Reset(playerPrefsFile);
        Engine.Start();
        Wait(1f);
    }

    public static void Main(string[] args)
    {
        new Player(args.Length > 0 ? args[0] : "playerprefs.txt", Console.Out).Run(Console.In);
    }

    /// <summary>Reads one command a line; the end of the input quits.</summary>
    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
            if (!Do(line)) return;
        Do("quit");
    }

    /// <summary>Carries out one command; false once the player has quit.</summary>
    public bool Do(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "click": // a drag that stays on its one object
            case "drag":
                if (words.Length < 2 || (words[0] == "click" && words.Length > 2) || !PointAt(words[1])) break;
                Engine.Press();
                Engine.Frame();
                for (int i = 2; i < words.Length && PointAt(words[i]); i++) Engine.Frame();
                Engine.Release();
                Engine.Frame();
                Wait(1f);
                break;
            case "key":
                KeyCode key;
                if (words.Length != 2 || !Enum.TryParse(words[1], out key)) { output.WriteLine("no such key"); break; }
                Engine.KeyUp(key);
                Engine.Frame();
                Wait(1f);
                break;
            case "wait":
                float seconds;
                if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Wait(seconds);
                else output.WriteLine("wait takes seconds");
                break;
            case "show":
                Show();
                break;
            case "quit":
                Engine.Quit();
                return false;
            default:
                output.WriteLine("commands: click NAME, drag NAME NAME..., key Escape, wait SECONDS, show, quit");
                break;
        }
        return true;
    }

    static void Wait(float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0; i--) Engine.Frame();
    }

    bool PointAt(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            output.WriteLine("not on screen: " + name);
            return false;
        }
        Vector3 world = target.transform.position, eye = Camera.main.transform.position;
        Engine.Pointer = new Vector3(world.x - eye.x + Screen.width / 2f, world.y - eye.y + Screen.height / 2f, 0f);
        return true;
    }

    /// <summary>The screen: a line for each TextMesh on screen with text and an enabled renderer,
    /// its path of names, the text, and the named materials (switches) beneath it.</summary>
    void Show()
    {
        foreach (GameObject go in Engine.Objects)
        {
            TextMesh text = go.GetComponent<TextMesh>();
            Renderer look = go.GetComponent<Renderer>();
            Vector3 p = go.transform.position;
            if (text == null || text.text.Trim() == "" || (look != null && !look.enabled)) continue;
            if (Mathf.Abs(p.x) > Screen.width / 2f || Mathf.Abs(p.y) > Screen.height / 2f) continue;
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            List<string> materials = new List<string>();
            foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
                if (r.material.name != "") materials.Add(r.material.name);
            output.WriteLine(path + ": " + text.text.Trim().Replace("\n", " / ") + (materials.Count > 0 ? " [" + string.Join(", ", materials) + "]" : ""));
        }
    }
}
