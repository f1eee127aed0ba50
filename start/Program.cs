// The console host: registers the two scenes, loads the loading scene, then drives frames from
// typed commands, one a line, until quit, Application.Quit or the end of input.
using System;
using System.Collections.Generic;
using System.Globalization;
using Area730.Notifications;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds no state of its own: each command works on what the static engine, input and scene manager
/// hold, so Start must run before the first command.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        // Checked left to right: a quit requested during the last command's frames stops the loop
        // before another read, null marks the end of input, and Trim lets " quit " end it too.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Command(line);
    }

    /// <summary>A fresh start: an empty world, the scenes registered, the loading scene loaded.</summary>
    public static void Start()
    {
        // Resetting first means a repeat call starts from an empty world with no queued messages
        // or scheduled notifications; the scenes must be registered before LoadScene(0) looks up
        // index 0.
        Engine.Reset();
        FirebaseMessaging.Reset();
        AndroidNotifications.Scheduled.Clear();
        IAPButton.Store = new UnpaidStore();
        SceneManager.Register(0, "Loading", Scenes.Loading);
        SceneManager.Register(1, "Game", Scenes.Game);
        SceneManager.LoadScene(0);
    }

    public static void Command(string line)
    {
        // RemoveEmptyEntries drops the gaps left by repeated spaces, so "slide  MusicVolume  0.5"
        // yields slide, MusicVolume and 0.5; a blank line yields nothing and is ignored.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Absent words become empty strings, which fail the parses below and print usage instead
        // of throwing; a fourth word and any after it are ignored.
        string arg = words.Length > 1 ? words[1] : "";
        string value = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "wait":
                // Invariant culture makes "0.5" parse alike on every locale; NumberStyles.Float
                // also accepts a sign and an exponent.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Engine.RunFor(seconds);
                else Console.WriteLine("Usage: wait <seconds>");
                break;
            case "click": Click(arg); break;
            case "slide": Slide(arg, value); break;
            case "tap": Tap(arg); break;
            case "key":
                // This Enum.TryParse overload is case-sensitive, so the name must match a KeyCode
                // member exactly; one frame then runs, as after click and tap.
                if (Enum.TryParse(arg, out KeyCode key)) { Input.PressKey(key); Engine.Frame(); }
                else Console.WriteLine("No key named " + arg);
                break;
            case "pause":
            case "focus":
                if (!bool.TryParse(arg, out bool state)) { Console.WriteLine("Usage: " + words[0] + " true|false"); break; }
                // Both commands share this path: the first word picks the message name, and every
                // MonoBehaviour found gets it with the parsed flag.
                foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
                    Engine.Send(mb, words[0] == "pause" ? "OnApplicationPause" : "OnApplicationFocus", state);
                break;
            case "message":
                if (value == "") { Console.WriteLine("Usage: message <key> <value>"); break; }
                FirebaseMessaging.Deliver(new Dictionary<string, string> { { arg, value } });
                break;
            case "show": Show(); break;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
    }

    static void Click(string name)
    {
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            // Menus reuse names such as MainMenu and Replay, so disabled buttons and those on a
            // canvas that takes no clicks are passed over, and the first one left is used.
            if (b.name != name || !b.enabled) continue;
            // A canvas whose raycaster is off takes no clicks.
            Transform t = b.transform;
            while (t.GetComponent<Canvas>() == null && t.parent != null) t = t.parent;
            // The walk stops at the nearest Canvas ancestor, or else at the root; only a raycaster
            // that is present there and disabled blocks the click.
            GraphicRaycaster raycaster = t.GetComponent<GraphicRaycaster>();
            if (raycaster != null && !raycaster.enabled) continue;
            b.onClick.Invoke();
            Engine.Frame();
            return;
        }
        Console.WriteLine("No clickable button named " + name);
    }

    static void Slide(string name, string value)
    {
        if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) { Console.WriteLine("Usage: slide <name> <value>"); return; }
        // Only the first slider with that name is set, and no frame runs afterwards, unlike click
        // and tap.
        foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>())
            if (s.name == name) { s.value = v; return; }
        Console.WriteLine("No active slider named " + name);
    }

    /// <summary>Touches the screen where the named object's centre appears to the main camera; of
    /// several with that name, the one nearest the camera.</summary>
    static void Tap(string name)
    {
        Camera cam = Camera.main;
        if (cam == null) { Console.WriteLine("No camera to tap through"); return; }
        Vector3 best = Vector3.zero;
        // nearest holds the smallest depth seen so far and stays at float.MaxValue while nothing
        // qualifies, which the check below treats as none found.
        float nearest = float.MaxValue;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name != name) continue;
            BoxCollider box = t.GetComponent<BoxCollider>();
            Vector3 point = cam.WorldToScreenPoint(box != null ? t.position + box.center : t.position);
            // Screen z is the distance in front of the camera: z of 0 or less is behind it and
            // skipped, and of matches at depths 5 and 12 the one at 5 wins.
            if (point.z > 0 && point.z < nearest) { nearest = point.z; best = point; }
        }
        if (nearest == float.MaxValue) { Console.WriteLine("Nothing named " + name + " in front of the camera"); return; }
        Input.Touch(best);
        Engine.Frame();
    }

    /// <summary>Prints what the screen shows.</summary>
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>()) Console.WriteLine("button: " + b.name);
        // Only enabled texts print, each prefixed by its parent's name when it has one, as in
        // NextLevel/NextContinueLevelButton, since names such as LevelLock repeat under every
        // level button.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.enabled) Console.WriteLine("text: " + (t.transform.parent != null ? t.transform.parent.name + "/" : "") + t.name + " = " + t.text);
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) Console.WriteLine("textmesh: " + t.name + " = " + t.text);
        foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>()) Console.WriteLine("slider: " + s.name + " = " + s.value.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (ParticleSystem p in UnityEngine.Object.FindObjectsOfType<ParticleSystem>())
            if (p.isPlaying) Console.WriteLine("particles: " + p.name);
        int flying = UnityEngine.Object.FindObjectsOfType<Particle>().Length;
        if (flying > 0) Console.WriteLine("coins flying: " + flying);
        VendingMachine machine = UnityEngine.Object.FindObjectOfType<VendingMachine>();
        if (machine != null) Console.WriteLine("material: " + machine.GetComponent<MeshRenderer>().materials[0]);
        // The prefix matches both the row arrows, Arrow_Row_1 to Arrow_Row_4, and the tutorial
        // arrows such as Arrow_GoToCoins.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.name.StartsWith("Arrow")) Console.WriteLine("arrow: " + t.name);
        // Entries may be null, and each item printed is assumed to carry a VendingItem, as every
        // toy built in Scenes.Game does.
        if (GameManager.Instance != null)
            foreach (GameObject item in GameManager.Instance.DroppedItems)
                if (item != null) Console.WriteLine("dropped: " + item.name + (item.GetComponent<VendingItem>().GoToItemReview ? " (review)" : ""));
    }
}
