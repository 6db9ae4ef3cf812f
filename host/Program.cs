// Does Unity's part: runs the frames and takes the player's input, typed as commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The prefs path is expected as the argument right after "--prefs".
        int prefs = Array.IndexOf(args, "--prefs");
        if (prefs >= 0)
        {
            PlayerPrefs.FilePath = args[prefs + 1];
        }
        // The scene is built and a few frames run before any command is read, so its start-up has
        // taken effect.
        Scene.Build();
        Commands.Frames(Commands.SETTLE_FRAMES);

        string line;
        // Commands are read until input ends, one per line, and results go to standard output.
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Execute(line, Console.Out);
        }
    }
}

public static class Commands
{
    /// <summary>
    /// Frames run after each command so that its results show.
    /// </summary>
    public const int SETTLE_FRAMES = 3;

    public static void Execute(string line, TextWriter output)
    {
        // Runs of spaces collapse, so a blank line does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            // rest is the trimmed line after the first word. For "click  Reset all " it is "Reset
            // all". Settling frames run only when Run returns true.
            if (Run(words, line.Trim().Substring(words[0].Length).Trim(), output))
            {
                Frames(SETTLE_FRAMES);
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            output.WriteLine("bad command: " + line);
        }
    }

    /// <summary>
    /// Runs one command; false when it takes its own time or only reads.
    /// </summary>
    static bool Run(string[] words, string rest, TextWriter output)
    {
        switch (words[0])
        {
            case "wait":
                // The seconds become a rounded frame count. Zero or a negative count runs no
                // frames. No settling frames follow.
                Frames(Mathf.RoundToInt(Number(words[1]) / Engine.FrameTime));
                return false;
            case "hold":
                // Left presses at a quarter of the screen width and right at three quarters. Any
                // other word throws ArgumentException, which is reported as a bad command.
                Hold(words[1] == "left" ? 0.25f : words[1] == "right" ? 0.75f : throw new ArgumentException(), Number(words[2]));
                return true;
            case "press":
                Press(words[1], words.Length > 2 ? int.Parse(words[2]) : 0, output);
                return true;
            case "click":
                // Labels are matched against the whole rest, so a label may contain spaces. The
                // first match found is used.
                EllavioDebugButton button = UnityEngine.Object.FindObjectsOfType<EllavioDebugButton>().FirstOrDefault(b => b.Label == rest);
                if (button != null)
                {
                    button.Press();
                    return true;
                }
                output.WriteLine("no debug button " + rest);
                return false;
            case "type":
                // The last word is the value and everything before the last space is the field's
                // name. "type User Id 42" gives field "User Id" and text "42". Without a space,
                // Substring throws and the command is reported as bad.
                string label = rest.Substring(0, rest.LastIndexOf(' '));
                InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == label);
                if (field != null)
                {
                    field.text = rest.Substring(label.Length + 1);
                    // Setting text does not end the edit, so onEndEdit is raised by hand with the
                    // new text.
                    field.onEndEdit.Invoke(field.text);
                    return true;
                }
                output.WriteLine("no debug field " + label);
                return false;
            case "pause":
            case "resume":
                Engine.SendApplicationPause(words[0] == "pause");
                return true;
            case "offline":
            case "online":
                Application.internetReachability = words[0] == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                return true;
            case "ads":
                // Case is ignored, so "finish" matches Finish. An unknown name throws
                // ArgumentException.
                AdNetwork.NextMode = (AdNetwork.Mode)Enum.Parse(typeof(AdNetwork.Mode), words[1], true);
                return true;
            case "look":
                Look(output);
                return false;
        }
        output.WriteLine("unknown command: " + string.Join(" ", words));
        return false;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One finger on the left or right half of the screen: Began, Stationary while held, then Ended.
    /// </summary>
    static void Hold(float x, float seconds)
    {
        Vector2 position = new Vector2(UnityEngine.Screen.width * x, UnityEngine.Screen.height * 0.5f);
        // At least one frame is used, so even "hold left 0" produces a Began and an Ended.
        int frames = Math.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime));
        // The loop runs frames + 1 steps. For frames = 3 that is Began, Stationary, Stationary,
        // Ended.
        for (int i = 0; i <= frames; i++)
        {
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Stationary;
            Input.SetTouches(new Touch { fingerId = 0, position = position, phase = phase });
            Engine.Step();
        }
        // Clearing the touches afterwards keeps the finger from lingering into later frames.
        Input.SetTouches();
    }

    /// <summary>
    /// A button press: the public parameterless handler on the index-th active component that has it.
    /// </summary>
    static void Press(string handler, int index, TextWriter output)
    {
        // Candidates are active components with a public, parameterless instance method of that
        // name, in FindObjectsOfType order. index picks among them.
        var targets = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(c => c.gameObject.activeInHierarchy)
            .Select(c => new { c, method = c.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null) })
            .Where(t => t.method != null).ToList();
        if (index < targets.Count)
        {
            try
            {
                targets[index].method.Invoke(targets[index].c, null);
            }
            catch (TargetInvocationException e)
            {
                // An exception from the handler is logged rather than turned into "bad command".
                Debug.LogException(e.InnerException);
            }
        }
        else
        {
            output.WriteLine("no active " + handler + (index > 0 ? " " + index : ""));
        }
    }

    /// <summary>
    /// What the screen shows: the screens, popups and debug page with their visible texts and the
    /// animation states they play, the world's hint texts, the level and the player's progress.
    /// </summary>
    public static void Look(TextWriter output)
    {
        foreach (UI.Screen screen in UnityEngine.Object.FindObjectsOfType<UI.Screen>())
        {
            output.WriteLine("screen " + Describe(screen.gameObject));
        }
        foreach (PopupBase popup in UnityEngine.Object.FindObjectsOfType<PopupBase>())
        {
            output.WriteLine("popup " + Describe(popup.gameObject));
        }
        foreach (EllavioDebugPage page in UnityEngine.Object.FindObjectsOfType<EllavioDebugPage>())
        {
            output.WriteLine("debug " + Describe(page.gameObject));
        }
        foreach (TMP_Text hint in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => !string.IsNullOrEmpty(t.text)))
        {
            output.WriteLine("hint " + hint.text);
        }

        LevelManager levels = LevelManager.Instance;
        PlayerRotator player = levels.GetPlayer();
        if (player != null)
        {
            float y = player.GetRotatorPosition().y;
            // Lists every box collider from 1.5 below to 12 above the rotator, lowest first.
            output.WriteLine("ahead " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<BoxCollider2D>()
                .Where(b => b.transform.position.y > y - 1.5f && b.transform.position.y < y + 12f)
                .OrderBy(b => b.transform.position.y).Select(Describe)));
        }
        Color background = Camera.main.backgroundColor;
        // The level index is shown 1-based. Rotation is rounded and taken mod 360, and C#'s %
        // keeps the sign, so -90 stays -90. Each colour channel is scaled to 0–255 and printed as
        // two hex digits.
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "level {0} | height {1:0.00} | distance {2:0.00} | rotation {3} | background #{4:X2}{5:X2}{6:X2}",
            levels.GetCurrentLevelIndex() + 1, player != null ? player.GetRotatorPosition().y : 0f,
            player != null ? levels.GetPlayerDistanceMovedFactor() : 0f, player != null ? Mathf.RoundToInt(player.GetRotation()) % 360 : 0,
            Mathf.RoundToInt(background.r * 255f), Mathf.RoundToInt(background.g * 255f), Mathf.RoundToInt(background.b * 255f)));
    }

    static string Describe(BoxCollider2D box)
    {
        Vector3 p = box.transform.position;
        // Half of the scaled width is used. The gate half at x -2.5 with scale 5 prints
        // "-5.0..0.0". Rotation does not change the extent.
        float half = Math.Abs(box.transform.lossyScale.x * box.size.x) / 2f;
        // A tagged box shows its tag, and an untagged one shows its name without "(Clone)".
        string name = box.CompareTag("Untagged") ? box.name.Replace("(Clone)", "") : box.tag;
        // Taken mod 180, so 180 prints nothing and 270 prints " turned 90".
        int turned = Mathf.RoundToInt(box.transform.rotation.eulerAngles.z) % 180;
        return string.Format(CultureInfo.InvariantCulture, "{0} {1:0.0}..{2:0.0} at {3:0.0}", name, p.x - half, p.x + half, p.y) + (turned != 0 ? " turned " + turned : "");
    }

    static string Describe(GameObject go)
    {
        // Non-empty texts from both Text and TMP_Text come first, then each playing animator's
        // state in braces. All are joined with " | ".
        var texts = go.GetComponentsInChildren<Text>().Select(t => t.text)
            .Concat(go.GetComponentsInChildren<TMP_Text>().Select(t => t.text))
            .Where(t => !string.IsNullOrEmpty(t))
            .Concat(go.GetComponentsInChildren<UI.UIAnimator>().Where(a => a.CurrentAnimation != null).Select(a => "{" + a.CurrentAnimation + "}"));
        return go.name.Replace("(Clone)", "") + ": " + string.Join(" | ", texts);
    }
}
