/*
 * Drives the game from standard input: it registers the scene builders, asks for the main menu and
 * runs one frame so the load happens, then hands each line's words to Run. Run changes the input
 * state, advances frames, presses a menu button through Scenes.Click or prints the world with
 * Show. Reading ends at the end of input or once the game has quit.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity's part: loads the main menu, then plays from one command a line on standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenuScene");
        // LoadScene only marks the scene as pending, and the end of this frame builds it, so the
        // first command already finds the menu's objects.
        Engine.Frame();
        string line;
        // hasQuit is tested before reading, so no further line is consumed once the game has quit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // Bad numbers and unknown commands give a FormatException, and missing words or a
                // mouse button above 2 give an IndexOutOfRangeException. For example, "frames x"
                // prints "? frames x" and reading goes on, while any other exception ends the
                // program.
                Console.WriteLine("? " + line);
            }
        }
        if (Application.hasQuit) Console.WriteLine("quit");
    }

    /// <summary>
    /// InvariantCulture makes "0.5" parse with a dot whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "axis": Input.SetAxis("Horizontal", Number(words[1])); break;
            case "mouse": Input.mousePosition = new Vector3(Number(words[1]), Number(words[2])); break;
            case "down": Input.SetMouseButton(int.Parse(words[1]), true); break;
            case "up": Input.SetMouseButton(int.Parse(words[1]), false); break;
            case "frames":
                // A count of zero or less runs no frame, and quitting stops the loop early.
                for (int i = int.Parse(words[1]); i > 0 && !Application.hasQuit; i--) Engine.Frame();
                break;
            case "click":
                if (!Scenes.Click(words[1])) Console.WriteLine("no button " + words[1] + " here");
                break;
            case "show": Show(); break;
            default: throw new FormatException();
        }
    }

    static void Show()
    {
        // Time.time is the frame count times 0.02 s, so after 50 frames this prints 1.00 s.
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name} at {Time.time:F2} s");
        foreach (PlayerController player in Object.FindObjectsOfType<PlayerController>())
        {
            Console.WriteLine($"player at {player.transform.position}, angle {player.transform.eulerAngles.z:F1}");
            if (player.transform.Find("Target").gameObject.activeSelf)
            {
                foreach (LineRenderer line in player.gameObject.GetComponentsInChildren<LineRenderer>())
                    Console.WriteLine($"{line.name} from {line.GetPosition(0)} to {line.GetPosition(1)}");
                Console.WriteLine("target shown");
            }
            Transform palette = player.transform.Find("Palette");
            if (palette.gameObject.activeSelf)
                Console.WriteLine($"palette at {palette.position}, selector turned {palette.Find("Selector").eulerAngles.z:F0}");
            Ammo selected = player.transform.Find("AmmoList").GetComponent<AmmoListController>().selected;
            Console.WriteLine($"ammo {selected?.prefab.name}, cooldown meter {player.cooldownMeter.transform.localScale.x:F3} wide");
        }
        // Prefabs are never in the scene, so only instantiated shots tagged Ammo with an enabled
        // renderer are listed.
        foreach (SpriteRenderer shot in Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.gameObject.tag == "Ammo" && s.enabled))
            Console.WriteLine($"{shot.name} at {shot.transform.position}, {shot.color}");
        foreach (MissileNavigation missile in Object.FindObjectsOfType<MissileNavigation>())
            Console.WriteLine($"{missile.name} at {missile.transform.position}, trail {(missile.GetComponent<TrailRenderer>().enabled ? "on" : "off")}");
        foreach (TMP_Text text in Object.FindObjectsOfType<TMP_Text>()) Console.WriteLine(text.text);
        foreach (FieldOfView watcher in Object.FindObjectsOfType<FieldOfView>())
        {
            Vector3[] cone = watcher.viewMeshFilter.mesh?.vertices ?? new Vector3[0];
            // An empty or missing mesh gives 0 rather than -1.
            Console.WriteLine($"watcher at {watcher.transform.position} facing {watcher.transform.eulerAngles.z:F1}, view cone of {Math.Max(cone.Length - 1, 0)} rays");
        }
        foreach (AudioSource sound in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
            Console.WriteLine($"playing {sound.name}, pitch {sound.pitch:F2}");
    }
}
