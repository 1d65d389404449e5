/*
 * Runs the game's scenes as a text program. It registers the scenes, loads the main menu and runs
 * one frame. It then reads one command per line and carries it out through Command, then prints
 * the screen through PrintScreen; a command it does not understand prints the usage text instead.
 * Command and PrintScreen look up the managers afresh on each call, so they follow whichever scene
 * is loaded. Frames advance only inside commands, and the engine's clock, held keys and scene
 * objects carry over between lines.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part for the game's scenes. Reads one command a line from
/// standard input and prints what the screen would show after each.
/// </summary>
public static class Play
{
    const string Usage = "commands: load NAME | keys KEY... N | wait N | select I | resolution I | quality I | fullscreen on|off | back | gizmos NAME";

    public static void Main()
    {
        // Must come before the first Load, since a name that was never added only logs an error
        // and builds nothing.
        Scenes.Register();
        Engine.Load("MainMenu");
        Engine.RunFrame();
        PrintScreen();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank or all-space line splits into no words and is skipped without printing
            // anything.
            if (words.Length == 0) continue;
            if (Command(words))
            {
                PrintScreen();
            }
            else
            {
                Console.WriteLine(Usage);
            }
        }
    }

    // Carries out one command; false when it is unknown or lacks its number
    static bool Command(string[] words)
    {
        // This is null in any scene without a SettingsManager; the settings commands then change
        // nothing but still count as done and print the screen.
        SettingsManager settings = Object.FindFirstObjectByType<SettingsManager>();
        // The last word counts as a number only when some word comes before it: "wait 10" gives
        // 10, while a lone "10" gives none.
        bool hasNumber = int.TryParse(words[words.Length - 1], out int number) && words.Length > 1;
        // This is every word after the command word, rejoined with single spaces, so names with
        // spaces survive the split: "gizmos Main Camera" gives "Main Camera".
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "load" when words.Length > 1:
                // Opening the scene and pressing Play
                Engine.Load(rest);
                Engine.RunFrame();
                return true;
            case "keys" when hasNumber && words.Length > 2:
                // The key names lie between the command word and the count: "keys D Space 10"
                // holds D and Space for 10 frames.
                string[] keyNames = words.Skip(1).Take(words.Length - 2).ToArray();
                // Names must match KeyCode names exactly, case included, and one unknown name
                // rejects the whole command before any key is held.
                if (!keyNames.All(Enum.GetNames<KeyCode>().Contains)) return false;
                Engine.Hold(keyNames.Select(Enum.Parse<KeyCode>).ToArray());
                RunFrames(number);
                Engine.Hold();
                return true;
            case "wait" when hasNumber:
                RunFrames(number);
                return true;
            case "select" when hasNumber:
                Object.FindFirstObjectByType<CharacterSelectManager>()?.SelectCharacter(number);
                return true;
            case "resolution" when hasNumber:
                if (settings != null) settings.resolutionDropdown.value = number;
                return true;
            case "quality" when hasNumber:
                if (settings != null) settings.qualityDropdown.value = number;
                return true;
            case "fullscreen" when rest == "on" || rest == "off":
                if (settings != null) settings.fullscreenToggle.isOn = rest == "on";
                return true;
            case "back":
                if (settings != null)
                {
                    // The scene loads at the end of a frame; the next is its first
                    settings.Menu();
                    RunFrames(2);
                }
                return true;
            case "gizmos" when words.Length > 1:
                GameObject selected = GameObject.Find(rest);
                // Calls OnDrawGizmosSelected on each behaviour of the first active object with
                // that name; whatever those methods print is the output.
                if (selected != null) Engine.DrawGizmos(selected);
                else Console.WriteLine($"nothing named {rest}");
                return true;
        }
        // Reached by an unknown word, or by a known one whose guard failed, such as "wait" with no
        // number or "keys 10" with no key.
        return false;
    }

    static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
        }
    }

    static void PrintScreen()
    {
        Console.WriteLine($"time {Time.time:F2} s, scene {Engine.sceneName}");
        // Active objects are printed in creation order; one that shows nothing, where Seen gives
        // an empty string, is left out.
        foreach (GameObject shown in Engine.sceneObjects.Where(gameObject => gameObject.activeInHierarchy))
        {
            string seen = Seen(shown);
            Vector3 position = shown.transform.position;
            if (seen != "") Console.WriteLine($"  {shown.name} at {position.x:F2}, {position.y:F2}:{seen}");
        }

        PlayerHealth player = Object.FindFirstObjectByType<PlayerHealth>();
        if (player != null) Console.WriteLine($"player health {player.GetCurrentHealth()} of {player.GetMaxHealth()}");
        // Unlike the first loop, this one also checks inactive objects, and an object counts as an
        // enemy only when it has both EnemyAI and EnemyHealth.
        foreach (GameObject shown in Engine.sceneObjects)
        {
            EnemyAI enemyAI = shown.GetComponent<EnemyAI>();
            EnemyHealth enemyHealth = shown.GetComponent<EnemyHealth>();
            if (enemyAI != null && enemyHealth != null)
            {
                Console.WriteLine($"{shown.name} {enemyAI.GetCurrentState()}, health {enemyHealth.GetCurrentHealth()} of {enemyHealth.GetMaxHealth()}");
            }
        }
        WaveManager waveManager = Object.FindFirstObjectByType<WaveManager>();
        if (waveManager != null)
        {
            Console.WriteLine($"wave {waveManager.GetCurrentWave()}, enemies remaining {waveManager.GetEnemiesRemaining()}, score {waveManager.GetScore()}");
        }
        if (Object.FindFirstObjectByType<SettingsManager>() != null)
        {
            Resolution screen = Screen.currentResolution;
            Console.WriteLine($"screen {screen.width} x {screen.height} @ {screen.refreshRate}Hz, fullscreen {(Screen.fullScreen ? "on" : "off")}, quality {QualitySettings.names[QualitySettings.GetQualityLevel()]}");
        }
    }

    // What the renderer or the UI shows of an object; empty when it shows nothing
    static string Seen(GameObject shown)
    {
        string seen = "";
        SpriteRenderer spriteRenderer = shown.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null) seen += $" sprite {spriteRenderer.sprite?.name ?? "none"}, {spriteRenderer.color}";
        Image image = shown.GetComponent<Image>();
        if (image != null) seen += $" image, {image.color}";
        Slider slider = shown.GetComponent<Slider>();
        if (slider != null) seen += $" slider {slider.value} of {slider.maxValue}";
        Dropdown dropdown = shown.GetComponent<Dropdown>();
        if (dropdown != null && dropdown.options.Count > 0) seen += $" dropdown {dropdown.options[dropdown.value]}";
        Toggle toggle = shown.GetComponent<Toggle>();
        if (toggle != null) seen += $" toggle {(toggle.isOn ? "on" : "off")}";
        if (shown.GetComponent<Camera>() != null) seen += " camera";
        float angle = shown.transform.localEulerAngles.z;
        // The angle is added only to objects that already show something, and it is rounded to
        // whole degrees.
        if (seen != "" && angle != 0) seen += $", rotated {angle:F0}";
        return seen;
    }
}
