/*
 * The start: a console host that does the engine's part for the game. It loads scene 0 as a built
 * game does, then reads one command a line from standard input until its end or "quit". After each
 * command it prints what the screen would show, read from the objects themselves, and every line
 * the engine stand-in logged since the command before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ArenaHost
{
    int linesShown;

    public static void Main()
    {
        var host = new ArenaHost();
        Console.WriteLine(host.Start());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(host.Execute(line));
        }
    }

    public string Start()
    {
        Engine.Reset();
        linesShown = 0;
        ArenaScenes.Register();
        SceneManager.LoadScene(0);
        // The first frame runs before anything can be typed, so the scene's Start methods have run.
        Engine.Step();
        return Show();
    }

    public string Execute(string line)
    {
        string error;
        try
        {
            error = Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidCastException || e is OverflowException)
        {
            error = "wrong value: " + e.Message;
        }
        return (error == null ? "" : error + "\n") + Show();
    }

    // Returns the one line that says what was wrong, or null.
    static string Run(string[] words)
    {
        if (words.Length == 0)
        {
            Engine.Step();
            return null;
        }
        switch (words[0])
        {
            case "frames":
                for (int i = int.Parse(words[1]); i > 0; i--)
                {
                    Engine.Step();
                }
                return null;
            case "axis":
                // An axis name may hold a space, as "Mouse X" does; the value is the last word.
                Input.SetAxis(string.Join(" ", words[1..^1]), float.Parse(words[^1], CultureInfo.InvariantCulture));
                return null;
            case "hold":
            case "release":
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), words[0] == "hold");
                return null;
            case "press":
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), true);
                Engine.Step();
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), false);
                return null;
            case "click":
                Button button = Find(words[1]).GetComponent<Button>();
                if (button == null || !button.enabled)
                {
                    return words[1] + " is no button that can be clicked";
                }
                button.onClick.Invoke();
                return null;
            case "event":
                Find(words[1]).SendMessage(words[2], words.Length > 3 ? words[3] : null);
                return null;
            case "enter":
                Animator animator = Find(words[1]).GetComponent<Animator>() ?? throw new ArgumentException(words[1] + " has no animator");
                animator.CrossFade(words[2], 0);
                return null;
            case "touch":
            case "part":
                Collider a = Find(words[1]).GetComponentInChildren<Collider>();
                Collider b = Find(words[2]).GetComponentInChildren<Collider>();
                bool overlapped = words[0] == "touch" ? Physics.BeginOverlap(a, b) : Physics.EndOverlap(a, b);
                return overlapped ? null : "no overlap: a collider is missing, off, inactive or ignored";
            case "set":
                GameObject target = Find(words[1]);
                Component component = target.GetComponentsInChildren<Component>().FirstOrDefault(c => c.gameObject == target && c.GetType().Name == words[2])
                    ?? throw new ArgumentException(words[1] + " has no " + words[2]);
                ArenaScenes.Set(component, words[3], words[4]);
                return null;
            case "show":
                return null;
            default:
                return "unknown command: " + words[0];
        }
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object " + name);

    public string Show()
    {
        var lines = new List<string>
        {
            "scenes: " + string.Join(", ", SceneManager.GetLoadedScenes().Select(s => s.name + (s == SceneManager.GetActiveScene() ? " (active)" : ""))),
        };
        if (GameObject.Find("HUD") != null)
        {
            lines.Add($"health {Bar("HealthBar")}  stamina {Bar("StaminaBar")}  potions {Text("PotionCount")}  vbucks {Text("VbucksCount")}"
                + $"  boss {Bar("BossBar")}  xp {Bar("WheelProgress")} ({GameObject.Find("WheelImage").GetComponent<Image>().sprite?.name})");
            lines.Add($"strength {Text("StrengthCount")}  endurance {Text("EnduranceCount")}  vitality {Text("VitalityCount")}  fatal cadence {Text("FatalCount") ?? "-"}");
            IEnumerable<string> groups = Engine.ActiveObjectsWith<CanvasGroup>().Where(g => g.alpha > 0.01f).Select(g => g.name);
            IEnumerable<string> icons = new[] { "PerksIcons", "BtIcon", "NtIcon", "Chugjug" }.Where(n => GameObject.Find(n) != null);
            lines.Add("showing: " + string.Join(", ", groups.Concat(icons)));
            foreach (string name in new[] { "Player", "Boss" })
            {
                GameObject character = GameObject.Find(name);
                lines.Add($"{name}: {character.GetComponent<Animator>().currentState} at {character.transform.position}"
                    + (name == "Boss" ? "  AI " + ((AIState)ArenaScenes.Get(character.GetComponent<AICharacterManager>(), "currentState"))?.GetType().Name : ""));
            }
        }
        IEnumerable<string> sounds = Engine.ActiveObjectsWith<AudioSource>().SelectMany(s => new[]
        {
            s.isPlaying ? s.name + " plays " + s.clip.name : null,
            s.lastOneShot != null ? s.name + " last one-shot " + s.lastOneShot.name : null,
        }).Where(s => s != null);
        lines.Add("sounds: " + string.Join(", ", sounds));
        lines.AddRange(Engine.log.Skip(linesShown).Select(l => "log: " + l));
        linesShown = Engine.log.Count;
        return string.Join("\n", lines);
    }

    static string Bar(string name)
    {
        Slider slider = GameObject.Find(name).GetComponent<Slider>();
        return $"{slider.value:0.#}/{slider.maxValue:0}";
    }

    static string Text(string name) => GameObject.Find(name)?.GetComponent<TMP_Text>().text;
}
