using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: registers a builder for each scene, loads the intro and runs frames, reading typed commands.
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.RegisterAll();
        SceneManager.LoadScene(SceneName.INTRO);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Run(line.Trim()))
            {
                break;
            }
        }
    }

    // Runs one typed command; false ends the program.
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "frames":
                Frames(int.Parse(arg));
                break;
            case "axis":
                Input.SetAxis(arg, float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "key":
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true), words[2] == "down");
                break;
            case "click":
                Tap(arg, "OnPress", true);
                Tap(arg, "OnPress", false);
                Tap(arg, "OnClick", null);
                break;
            case "press":
                Tap(arg, "OnPress", true);
                break;
            case "release":
                Tap(arg, "OnPress", false);
                break;
            case "tap":
                TapWorld(arg);
                break;
            case "type":
                Type(arg, words.Length > 2 ? words[2] : "");
                break;
            case "scene":
                SceneManager.LoadScene(arg);
                break;
            case "screen":
                Screen();
                break;
            case "dump":
                Dump(words.Length > 2 ? arg + " " + words[2] : arg);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !Engine.QuitRequested;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Step();
        }
    }

    // The active object of that name, as a tap on the screen finds it; "NAME#N" is the Nth of that name.
    static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#'), index = 1;
        string plain = hash > 0 && int.TryParse(name.Substring(hash + 1), out index) ? name.Substring(0, hash) : name;
        GameObject go = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(g => g.name == plain && g.activeInHierarchy).Skip(Math.Max(index, 1) - 1).FirstOrDefault();
        if (go == null)
        {
            Console.WriteLine("no active object named " + name);
        }
        return go;
    }

    static void Tap(string name, string message, object value)
    {
        GameObject go = Find(name);
        if (go != null)
        {
            go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    // A finger on the named object in the game world, seen through the main camera.
    static void TapWorld(string name)
    {
        GameObject go = Find(name);
        if (go != null)
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(go.transform.position));
            Input.SetMouse(0, true);
            Engine.Step();
            Input.SetMouse(0, false);
        }
    }

    static void Type(string name, string text)
    {
        GameObject go = Find(name);
        UIInput input = go == null ? null : go.GetComponent<UIInput>();
        if (input != null)
        {
            input.value = text;
        }
    }

    // The stand-in renderer: the active panels, every active label's text and every active sprite's name (and colour,
    // where the game changed it from white).
    static void Screen()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name.EndsWith("Panel"))
            {
                Console.WriteLine("panel: " + t.name);
            }
        }
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (label.enabled)
            {
                Console.WriteLine("label " + label.name + ": " + label.text);
            }
        }
        foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType<UISprite>())
        {
            if (sprite.enabled)
            {
                Console.WriteLine("sprite " + sprite.name + ": " + sprite.spriteName + (sprite.color != Color.white ? " " + sprite.color : ""));
            }
        }
    }

    static void Dump(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return;
        }
        Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position
            + (go.transform.localScale == Vector3.one ? "" : " scale=" + go.transform.localScale));
        foreach (Component c in go.GetComponents<Component>())
        {
            Console.WriteLine("  " + c.GetType().Name + (c is Behaviour b ? " enabled=" + b.enabled : ""));
        }
    }
}
