using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A handler wired to a button, as the scene's inspector wiring or event trigger would be. Key tells
/// apart several buttons wired to the same handler.
/// </summary>
public class Wiring : MonoBehaviour
{
    public string Handler;
    public string Key;
    public Action<string> Action;
}

/// <summary>
/// The host's console: one command a line, as the README describes.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Scenes.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Execute(string line)
    {
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return;

        var arg = parts.Length > 1 ? parts[1] : null;
        switch (parts[0])
        {
            case "tap":
                Tap(arg, parts.Length > 2 ? parts[2] : null);
                UnityHost.Frame();
                break;
            case "touch":
                Touch(arg, parts.Length > 2 ? parts[2] : null);
                UnityHost.Frame();
                break;
            case "key":
                var key = Enum.Parse<KeyCode>(arg, true);
                UnityHost.PressKey(key);
                UnityHost.Frame();
                UnityHost.ReleaseKey(key);
                UnityHost.Frame();
                break;
            case "wait":
                UnityHost.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "screen":
                Console.WriteLine(Screen());
                break;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                break;
        }
    }

    /// <summary>
    /// Taps the shown button wired to the handler; with several, the one whose key is the argument.
    /// A hidden or greyed-out button can't be tapped.
    /// </summary>
    public static bool Tap(string handler, string arg)
    {
        var wired = UnityEngine.Object.FindObjectsOfType<Wiring>().Where(w => w.Handler == handler).ToList();
        var wiring = wired.FirstOrDefault(w => w.Key != null && w.Key == arg) ?? wired.FirstOrDefault();
        var button = wiring == null ? null : wiring.GetComponent<Button>();
        if (wiring == null || (button != null && !button.interactable))
        {
            Console.WriteLine(string.Format("(no button to tap for {0})", handler));
            return false;
        }

        wiring.Action(arg);
        return true;
    }

    /// <summary>
    /// The physics engine reports the player (or the object named by) touching the named object; an
    /// inactive object touches nothing.
    /// </summary>
    public static bool Touch(string name, string by)
    {
        var target = Find(name);
        var other = by == null ? (Controller.Player == null ? null : Controller.Player.gameObject) : Find(by);
        if (target == null || other == null || !other.activeInHierarchy)
        {
            Console.WriteLine(string.Format("(nothing named {0} to touch)", target == null ? name : by ?? "Player"));
            return false;
        }

        other.SendMessage("OnTriggerEnter2D", target.GetComponentInChildren<Collider2D>());
        target.SendMessage("OnTriggerEnter2D", other.GetComponentInChildren<Collider2D>());
        return true;
    }

    public static GameObject Find(string name)
    {
        var found = UnityEngine.Object.FindObjectsOfType<Transform>()
            .FirstOrDefault(t => t.gameObject.name == name || t.gameObject.name == name + "(Clone)");
        return found == null ? null : found.gameObject;
    }

    /// <summary>
    /// The open menu panel, then each Text on screen as name: text.
    /// </summary>
    public static string Screen()
    {
        var currMenu = MainMenu.Menu == null ? "none" :
            typeof(MainMenu).GetField("currMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MainMenu.Menu).ToString();
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(t => string.Format("{0}: {1}", t.name, t.text));
        return string.Join(Environment.NewLine, new[] { "menu: " + currMenu }.Concat(texts));
    }
}
