/*
 * Runs the scene from a console. Main stores each key=value argument in PlayerPrefs, as an int
 * when the value parses as one and as a string otherwise. It then builds the scene once and passes
 * every line read from standard input to Command until input ends. Command turns a line into one
 * of three things: held buttons and axis values for a number of frames, a Save or Load call made
 * by reflection on four save managers, or a printout of an object tree through Show, which formats
 * field values with Plain.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: sets the preferences given as key=value, builds the scene and runs its
/// frames from typed lines.
/// </summary>
public static class Program
{
    private static readonly string[] Buttons = Enum.GetNames(typeof(KeyCode)).Concat(new[] { "X", "Y", "back", "realb", "downpad" }).ToArray();

    public static void Main(string[] args)
    {
        // Splitting with a limit of 2 keeps any later '=' inside the value; arguments with no '='
        // are skipped.
        foreach (string[] pair in args.Select(a => a.Split('=', 2)).Where(p => p.Length == 2))
        {
            if (int.TryParse(pair[1], out int number))
            {
                PlayerPrefs.SetInt(pair[0], number);
            }
            else
            {
                PlayerPrefs.SetString(pair[0], pair[1]);
            }
        }
        Scene.Build();
        Console.WriteLine("Saves go to " + Path.Combine(Application.persistentDataPath, "Saves", PlayerPrefs.GetString("savename", "defaultsave")));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    // One typed line: held inputs for one frame (or *N frames), wait N, save, load or show NAME.
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        // A failed parse leaves frames at 0, as TryParse does. A wait empties the words, so the
        // input branch runs its frames with nothing held.
        if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out frames))
        {
            words = new string[0];
        }
        else if (words.Length > 0 && words[^1].StartsWith('*') && int.TryParse(words[^1].Substring(1), out frames))
        {
            // Example: "Vertical=1 *3" leaves words ["Vertical=1"] and frames 3, so the axis is
            // set, three frames run, then input is released.
            words = words[..^1];
        }
        // This compares the whole line, so "save *2" is not a save.
        if (line == "save" || line == "load")
        {
            foreach (string manager in new[] { "doors", "gunsave", "items", "zombies" })
            {
                // Each manager object is found by name, and its first MonoBehaviour gets its
                // public Save or Load method called with no arguments.
                MonoBehaviour saver = Scene.Find(manager).GetComponent<MonoBehaviour>();
                saver.GetType().GetMethod(line == "save" ? "Save" : "Load").Invoke(saver, null);
            }
            Engine.Frame();
        }
        else if (words.Length == 2 && words[0] == "show" && Scene.Find(words[1]) is GameObject shown)
        {
            Show(shown, "");
        }
        else if (words.All(w => Buttons.Contains(w) || (w.Split('=') is [string axis, string value] && float.TryParse(value, out _))))
        {
            foreach (string word in words)
            {
                if (word.Contains('='))
                {
                    Input.SetAxis(word.Split('=')[0], float.Parse(word.Split('=')[1]));
                }
                else
                {
                    Input.Hold(word);
                }
            }
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
            Input.Release();
        }
        else
        {
            Console.WriteLine("Unknown command: " + line);
        }
    }

    // The object and its children, each with its components' serialized fields of plain values.
    private static void Show(GameObject go, string indent)
    {
        Console.WriteLine($"{indent}{go.name} active={go.activeSelf} position={go.transform.position} rotation={go.transform.eulerAngles}");
        foreach (Component component in go.GetComponents<Component>())
        {
            // Fields of a type that Plain cannot print are left out; a null field still prints as
            // null.
            var fields = Engine.Serialized(component.GetType()).Select(f => (f.Name, value: Plain(f.GetValue(component)))).Where(f => f.value != null);
            Console.WriteLine($"{indent}  {component.GetType().Name}: {string.Join(", ", fields.Select(f => f.Name + "=" + f.value))}");
        }
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, indent + "  ");
        }
    }

    /// <summary>
    /// Unity objects print by name and lists print recursively. An unprintable element inside a
    /// list gives null, which string.Join writes as nothing.
    /// </summary>
    private static string Plain(object value) => value switch
    {
        null => "null",
        UnityEngine.Object target => target.name,
        string text => "\"" + text + "\"",
        bool or int or float or Vector3 or Vector2 => value.ToString(),
        IList list => "[" + string.Join(", ", list.Cast<object>().Select(Plain)) + "]",
        _ => null
    };
}
