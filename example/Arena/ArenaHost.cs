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
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ArenaHost
{
    /// <summary>
    /// Counts the Engine.log entries already printed. Show prints only entries past this count and
    /// then moves it to the end, so each log line appears in exactly one report; Start sets it back
    /// to zero along with Engine.Reset.
    /// </summary>
    int linesShown;

    /// <summary>
    /// Input ends at end of stream, where ReadLine returns null, or at a line that trims to "quit",
    /// so "  quit " also stops. Every other line, blank ones included, goes to Execute, and its
    /// report is printed.
    /// </summary>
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

    /// <summary>
    /// Reset must come first and Register before LoadScene(0): index 0 is the first name Register
    /// adds, MainMenu.
    /// </summary>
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

    /// <summary>
    /// Splitting on spaces with empty entries dropped makes "frames   3" the same as "frames 3" and
    /// turns a blank line into zero words. Only the listed parse and lookup exceptions become a
    /// "wrong value" line, for example a missing word (IndexOutOfRangeException) or an unknown
    /// object (ArgumentException from Find); any other exception leaves Execute.
    /// </summary>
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
        // The error line, if there is one, comes before the state, and the state is printed even
        // when the command failed.
        return (error == null ? "" : error + "\n") + Show();
    }

    // Returns the one line that says what was wrong, or null.
    static string Run(string[] words)
    {
        // An empty line advances exactly one frame, the same as "frames 1".
        if (words.Length == 0)
        {
            Engine.Step();
            return null;
        }
        switch (words[0])
        {
            case "frames":
                // "frames 3" steps three frames; zero or a negative count steps none, and a
                // missing count is reported as a wrong value.
                for (int i = int.Parse(words[1]); i > 0; i--)
                {
                    Engine.Step();
                }
                return null;
            // For "axis Vertical 1" the range between the command and the last word is just
            // "Vertical". The number is parsed with the invariant culture, so it is written with a
            // point whatever the machine's locale.
            case "axis":
                // An axis name may hold a space, as "Mouse X" does; the value is the last word.
                Input.SetAxis(string.Join(" ", words[1..^1]), float.Parse(words[^1], CultureInfo.InvariantCulture));
                return null;
            // These change only the key state and run no frame, so a held key is combined with
            // "frames" or blank lines. Enum.Parse matches KeyCode names exactly, such as
            // LeftControl; an unknown name is reported as a wrong value.
            case "hold":
            case "release":
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), words[0] == "hold");
                return null;
            // The key is down for exactly one stepped frame and is up again before the next
            // command, so code reading it in that frame sees a single press.
            case "press":
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), true);
                Engine.Step();
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), false);
                return null;
            // onClick is invoked directly, with no frame stepped. An object without a Button, or
            // with its Button disabled, is refused with a message rather than an exception.
            case "click":
                Button button = Find(words[1]).GetComponent<Button>();
                if (button == null || !button.enabled)
                {
                    return words[1] + " is no button that can be clicked";
                }
                button.onClick.Invoke();
                return null;
            // "event Name Method" sends with no argument; a fourth word is passed as a string,
            // unless a method of that name on a component of the receiver itself, not of its
            // children, takes one UnityEngine.Object.
            case "event":
                GameObject receiver = Find(words[1]);
                object argument = words.Length > 3 ? words[3] : null;
                // A function that takes an object gets the asset of that name, as an animation event's object parameter.
                bool takesAsset = receiver.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject == receiver)
                    .SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    .Any(m => m.Name == words[2] && m.GetParameters().Length == 1 && typeof(UnityEngine.Object).IsAssignableFrom(m.GetParameters()[0].ParameterType));
                // In that case the word must name an entry in ArenaScenes.assets, such as
                // LongSwordItem, which ArenaScenes.Weapon adds; an unknown name is reported as a
                // wrong value.
                if (argument != null && takesAsset)
                {
                    argument = ArenaScenes.assets.GetValueOrDefault(words[3]) ?? throw new ArgumentException("no asset " + words[3]);
                }
                receiver.SendMessage(words[2], argument);
                return null;
            // A zero-length CrossFade jumps the animator straight into the named state, without
            // stepping a frame.
            case "enter":
                Animator animator = Find(words[1]).GetComponent<Animator>() ?? throw new ArgumentException(words[1] + " has no animator");
                animator.CrossFade(words[2], 0);
                return null;
            // Each side uses the first collider on the named object or its children. BeginOverlap
            // and EndOverlap report whether the pair could overlap, and a false result becomes the
            // message below.
            case "touch":
            case "part":
                Collider a = Find(words[1]).GetComponentInChildren<Collider>();
                Collider b = Find(words[2]).GetComponentInChildren<Collider>();
                bool overlapped = words[0] == "touch" ? Physics.BeginOverlap(a, b) : Physics.EndOverlap(a, b);
                return overlapped ? null : "no overlap: a collider is missing, off, inactive or ignored";
            // The component must sit on the named object itself and match by exact type name, e.g.
            // "set Player PlayerManager vitality 4"; ArenaScenes.Set turns the text into the
            // field's type.
            case "set":
                GameObject target = Find(words[1]);
                Component component = target.GetComponentsInChildren<Component>().FirstOrDefault(c => c.gameObject == target && c.GetType().Name == words[2])
                    ?? throw new ArgumentException(words[1] + " has no " + words[2]);
                ArenaScenes.Set(component, words[3], words[4]);
                return null;
            // Steps nothing and sets nothing, so the report shows the current state plus any log
            // lines not yet printed.
            case "show":
                return null;
            default:
                return "unknown command: " + words[0];
        }
    }

    /// <summary>
    /// Turns a missing object into an ArgumentException, so Execute reports it as a wrong value.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// Builds the report one line per subject. The scene, showing, sounds and log lines are always
    /// present; the character lines are added only while a HUD object exists.
    /// </summary>
    public string Show()
    {
        var lines = new List<string>
        {
            "scenes: " + string.Join(", ", SceneManager.GetLoadedScenes().Select(s => s.name + (s == SceneManager.GetActiveScene() ? " (active)" : ""))),
        };
        // A group is listed when its alpha is above 0.01, with two decimals while below 0.995:
        // alpha 0.5 gives "TutorialText 0.50", alpha 1 gives just the name, and 0.005 is left out.
        // BossShortText also shows its x, which starts at -1200.
        IEnumerable<string> groups = Engine.ActiveObjectsWith<CanvasGroup>().Where(g => g.alpha > 0.01f).Select(g => g.name + (g.alpha < 0.995f ? $" {g.alpha:0.00}" : "")
            + (g.name == "BossShortText" ? $" x {g.transform.localPosition.x:0}" : ""));
        // These four objects are listed by name whenever GameObject.Find returns them.
        IEnumerable<string> icons = new[] { "PerksIcons", "BtIcon", "NtIcon", "Chugjug" }.Where(n => GameObject.Find(n) != null);
        lines.Add("showing: " + string.Join(", ", groups.Concat(icons)));
        // Only ArenaScene builds a HUD, so the menu scenes print no health, player, boss, camera,
        // weapon or effects lines.
        if (GameObject.Find("HUD") != null)
        {
            // Text gives null for an object Find cannot return, which prints as nothing; the fatal
            // cadence count prints "-" instead.
            lines.Add($"health {Bar("HealthBar")}  stamina {Bar("StaminaBar")}  potions {Text("PotionCount")}  vbucks {Text("VbucksCount")}"
                + $"  boss {Bar("BossBar")}  xp {Bar("WheelProgress")} ({GameObject.Find("WheelImage").GetComponent<Image>().sprite?.name})");
            lines.Add($"strength {Text("StrengthCount")}  endurance {Text("EnduranceCount")}  vitality {Text("VitalityCount")}  fatal cadence {Text("FatalCount") ?? "-"}");
            Animator playerAnimator = GameObject.Find("Player").GetComponent<Animator>();
            lines.Add($"Player: {playerAnimator.currentState} at {playerAnimator.transform.position} facing {Yaw(playerAnimator.transform)}"
                + $"  Horizontal {playerAnimator.GetFloat("Horizontal"):0.00}  Vertical {playerAnimator.GetFloat("Vertical"):0.00}  speed {playerAnimator.speed:0.00}");
            GameObject boss = GameObject.Find("Boss");
            // The wheel's glow is the emission colour of its renderer's material. It is printed,
            // in whole numbers, only when any of its red, green or blue channels is not zero.
            Color glow = boss.GetComponent<BossEffectsManager>().wheelObject.GetComponent<Renderer>().material.GetColor("_EmissionColor");
            // currentState is read by name through ArenaScenes.Get and printed by its type name,
            // or as nothing when it is null.
            lines.Add($"Boss: {boss.GetComponent<Animator>().currentState} at {boss.transform.position} facing {Yaw(boss.transform)}"
                + "  AI " + ((AIState)ArenaScenes.Get(boss.GetComponent<AICharacterManager>(), "currentState"))?.GetType().Name
                + (glow.r != 0 || glow.g != 0 || glow.b != 0 ? $"  wheel glow {glow.r:0} {glow.g:0} {glow.b:0}" : ""));
            Transform camera = GameObject.Find("PlayerCamera").transform;
            PlayerManager player = playerAnimator.GetComponent<PlayerManager>();
            // Pitch is minus the arcsine of forward.y in degrees: forward.y = -0.5 gives 30, so
            // looking down counts as positive.
            lines.Add($"camera at {camera.position} yaw {Yaw(camera)} pitch {(int)Math.Round(-Math.Asin(camera.forward.y) * 180 / Math.PI)}"
                + (player.lockedOn ? "  looks at " + player.currentTarget.name : ""));
            // The damage collider shown is the first one found on the weapon instance or its
            // children; for the two swords that is the blade's.
            WeaponModelInstantiationSlot slot = player.GetComponentInChildren<WeaponModelInstantiationSlot>();
            lines.Add("weapon: " + (slot.currentWeaponModelInstance ? slot.currentWeaponModelInstance.name
                + ", damage collider " + (slot.currentWeaponModelInstance.GetComponentInChildren<Collider>().enabled ? "on" : "off") : "none"));
            // The "newest" position is that of the last clone in the order ActiveObjectsWith
            // yields them.
            List<Transform> effects = Engine.ActiveObjectsWith<Transform>().Where(t => t.name == "BloodSplatter(Clone)" || t.name == "MetalClash(Clone)").ToList();
            lines.Add($"effects: BloodSplatter {effects.Count(t => t.name.StartsWith("Blood"))}  MetalClash {effects.Count(t => t.name.StartsWith("Metal"))}"
                + (effects.Count > 0 ? "  newest at " + effects.Last().position : ""));
        }
        // Each active source can add two entries: its clip while it plays, and its last one-shot.
        IEnumerable<string> sounds = Engine.ActiveObjectsWith<AudioSource>().SelectMany(s => new[]
        {
            s.isPlaying ? s.name + " plays " + s.clip.name : null,
            s.lastOneShot != null ? s.name + " last one-shot " + s.lastOneShot.name : null,
        }).Where(s => s != null);
        lines.Add("sounds: " + string.Join(", ", sounds));
        // Only the entries added since the previous report are printed; the count then moves to
        // the log's end.
        lines.AddRange(Engine.log.Skip(linesShown).Select(l => "log: " + l));
        linesShown = Engine.log.Count;
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Value keeps at most one decimal and maximum and width none: value 87.5 of 100 gives
    /// "87.5/100 width" followed by the rect's x size.
    /// </summary>
    static string Bar(string name)
    {
        Slider slider = GameObject.Find(name).GetComponent<Slider>();
        return $"{slider.value:0.#}/{slider.maxValue:0} width {slider.GetComponent<RectTransform>().sizeDelta.x:0}";
    }

    // Whole degrees about the up axis, from 0 to 359, as the inspector shows a rotation's y.
    static string Yaw(Transform transform) => $"{(Math.Round(Math.Atan2(transform.forward.x, transform.forward.z) * 180 / Math.PI) + 360) % 360:0}";

    /// <summary>
    /// Null when the object is not found; otherwise the object is expected to carry a TMP_Text.
    /// </summary>
    static string Text(string name) => GameObject.Find(name)?.GetComponent<TMP_Text>().text;
}
