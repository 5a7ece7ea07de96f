/*
 * Runs the game without a window, driven by typed lines. The options set the random seed and the
 * first scene, that scene is loaded and given one frame, and a background thread queues the input
 * lines. The main loop runs one command at a time as input set inside engine frames, and runs
 * paced frames while no command waits, so game time follows the wall clock. Answers go to the real
 * console after anything written to Console.Out since the last answer.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Dragon.Utillities;

/// <summary>
/// Does the engine's part: registers the scenes, loads the menu and runs frames paced to the
/// wall clock, takes typed commands and prints the screen as text.
/// </summary>
public static class Program
{
    /// <summary>
    /// The real console, kept before Main points Console.Out at log, so answers are written here
    /// and not into the buffer.
    /// </summary>
    private static readonly TextWriter screen = Console.Out;
    private static readonly StringWriter log = new StringWriter();
    private static readonly Stopwatch wallClock = Stopwatch.StartNew();
    /// <summary>
    /// The wall-clock second at which the next frame is due. It only grows, by Engine.step per
    /// frame, so after a slow stretch frames run without sleeping until they are back on schedule.
    /// </summary>
    private static double nextFrameAt;

    public static void Main(string[] args)
    {
        string scene = "MenuScene";
        // Options come in name and value pairs, so "--seed 5 --scene GameScene" sets both. An
        // unknown name skips its pair, and a last word without a value is ignored.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed")
            {
                UnityEngine.Random.InitState(int.Parse(args[i + 1]));
            }
            else if (args[i] == "--scene")
            {
                scene = args[i + 1];
            }
        }
        // What Debug.Log prints is shown with the next answer.
        Console.SetOut(log);
        Scenes.Register();
        Engine.Load(scene);
        Frame();

        var commands = new BlockingCollection<string>();
        // The thread is a background one, so a blocked ReadLine does not keep the process alive.
        // At end of input it queues "quit", which ends the main loop.
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                commands.Add(line);
            }
            commands.Add("quit");
        }) { IsBackground = true }.Start();

        screen.WriteLine("Commands: tap R C, drag R1 C1 R2 C2, press NAME, back, wait S, show, quit");
        bool running = true;
        while (running && !Application.quit)
        {
            if (commands.TryTake(out string command))
            {
                try
                {
                    running = Run(command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
                {
                    // Only these two exceptions are answered here: "tap 3" reads numbers[1] past
                    // the end, and "wait x" fails in double.Parse. Any other exception leaves the
                    // loop and ends Main.
                    Answer("missing or wrong numbers: " + command);
                }
            }
            else
            {
                Frame();
            }
        }
        Answer("bye");
    }

    /// <summary>
    /// Runs one command and answers it; false when the player ends.
    /// </summary>
    private static bool Run(string[] words)
    {
        string name = words.Length > 0 ? words[0] : string.Empty;
        // Words that are not integers become 0 instead of failing, so "tap a 2" taps row 0, column
        // 2.
        int[] numbers = words.Skip(1).Select(w => int.TryParse(w, out int n) ? n : 0).ToArray();
        switch (name)
        {
            case "tap":
                Vector3 cell = CellOnScreen(numbers[0], numbers[1]);
                // A tap is two frames: the pointer is down on the cell, then up at the same spot.
                Frame(() => { Input.mousePosition = cell; Input.mouseHeld = true; });
                Frame(() => Input.mouseHeld = false);
                break;
            case "drag":
                Vector3 from = CellOnScreen(numbers[0], numbers[1]);
                Vector3 to = CellOnScreen(numbers[2], numbers[3]);
                // A drag is four frames: press on the start cell, hold still for one frame, move
                // to the end cell while held, then release there.
                Frame(() => { Input.mousePosition = from; Input.mouseHeld = true; });
                Frame();
                Frame(() => Input.mousePosition = to);
                Frame(() => Input.mouseHeld = false);
                break;
            case "press":
                string result = "pressed " + words.ElementAtOrDefault(1);
                // result already reads "pressed ..."; the action overwrites it only when Press
                // finds no active script with that method.
                Frame(() => { if (!Press(words.ElementAtOrDefault(1))) result = "no active script has " + words.ElementAtOrDefault(1); });
                // One frame more, so that a scene the button loads has started.
                Frame();
                Answer(result);
                return true;
            case "back":
                Frame(() => Input.escapeHeld = true);
                Frame(() => Input.escapeHeld = false);
                break;
            case "wait":
                double seconds = double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                // The loop runs while i is below seconds / Engine.step. Were step 0.02, "wait
                // 0.05" gives 2.5, so i takes 0, 1 and 2 and three frames run. It stops early once
                // the game quits.
                for (int i = 0; i < seconds / Engine.step && !Application.quit; i++)
                {
                    Frame();
                }
                break;
            case "show":
                Answer(Display());
                return true;
            case "quit":
                return false;
            default:
                Answer("unknown command: " + string.Join(" ", words));
                return true;
        }
        Answer("done: " + string.Join(" ", words));
        return true;
    }

    /// <summary>
    /// Each frame is due Engine.step after the previous due time, not after the last frame ended.
    /// The thread sleeps only for what remains, then the engine runs the frame with the optional
    /// input action.
    /// </summary>
    private static void Frame(Action input = null)
    {
        nextFrameAt += Engine.step;
        double wait = nextFrameAt - wallClock.Elapsed.TotalSeconds;
        if (wait > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        Engine.Frame(input);
    }

    /// <summary>
    /// Util.MaterialPos gives the cell's world point from the board's bottom-left corner, and the
    /// main camera projects that point to screen pixels, the coordinates Input.mousePosition is
    /// read in.
    /// </summary>
    private static Vector3 CellOnScreen(int row, int column)
    {
        return Camera.main.WorldToScreenPoint(Util.MaterialPos(Scenes.BottomLeft, row, column));
    }

    /// <summary>
    /// Calls the public method on the newest active script that has it, as a Button would.
    /// </summary>
    public static bool Press(string method)
    {
        var script = Engine.objects.AsEnumerable().Reverse().Where(go => go.activeInHierarchy)
            .SelectMany(go => go.GetComponents<MonoBehaviour>())
            .FirstOrDefault(b => b.GetType().GetMethod(method ?? string.Empty, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null) != null);
        if (script == null)
        {
            return false;
        }
        script.GetType().GetMethod(method, Type.EmptyTypes).Invoke(script, null);
        return true;
    }

    /// <summary>
    /// The log buffer is written out first, one "log: " line per nonempty line with trailing
    /// whitespace such as '\r' trimmed. The buffer is then cleared, so each line is shown once
    /// before the answer.
    /// </summary>
    private static void Answer(string text)
    {
        foreach (string line in log.ToString().Split('\n').Where(l => l.Length > 0))
        {
            screen.WriteLine("log: " + line.TrimEnd());
        }
        log.GetStringBuilder().Clear();
        screen.WriteLine(text);
    }

    /// <summary>
    /// The scene, the board top row first, the texts, the images, what is open and what plays.
    /// </summary>
    private static string Display()
    {
        var active = Engine.objects.Where(go => go.activeInHierarchy).ToList();
        var text = new StringWriter();
        text.WriteLine("scene: " + Application.loadedLevelName + "   time: " + Time.time.ToString("F1"));
        var pieces = active.Where(go => go.GetComponent<Shape>() != null && go.GetComponent<SpriteRenderer>() != null).ToList();
        if (pieces.Count > 0)
        {
            var cells = new string[Constants.ROWS, Constants.COLUMNS];
            foreach (var piece in pieces)
            {
                Shape shape = piece.GetComponent<Shape>();
                if (shape.Row >= 0 && shape.Row < Constants.ROWS && shape.Column >= 0 && shape.Column < Constants.COLUMNS)
                {
                    // The cell shows the sprite names of the piece and of its direct children that
                    // are active and have a sprite, joined by "+". For example, a jewel whose
                    // sprite is named red, with its Select child shown, gives "red+selected".
                    cells[shape.Row, shape.Column] = string.Join("+", new[] { piece }.Concat(piece.transform.Cast<Transform>().Select(t => t.gameObject))
                        .Where(go => go.activeInHierarchy && go.GetComponent<SpriteRenderer>().sprite != null)
                        .Select(go => go.GetComponent<SpriteRenderer>().sprite.name));
                }
            }
            // Every column is one character wider than the longest cell text, so the columns line
            // up; empty cells print as ".".
            int width = cells.Cast<string>().Max(c => (c ?? string.Empty).Length) + 1;
            text.WriteLine("    " + string.Concat(Enumerable.Range(0, Constants.COLUMNS).Select(c => c.ToString().PadRight(width))));
            for (int row = Constants.ROWS - 1; row >= 0; row--)
            {
                text.WriteLine(row.ToString().PadLeft(2) + "  " + string.Concat(Enumerable.Range(0, Constants.COLUMNS).Select(c => (cells[row, c] ?? ".").PadRight(width))));
            }
        }
        foreach (var label in active.Select(go => go.GetComponent<Text>()).Where(t => t != null))
        {
            text.WriteLine("text " + label.gameObject.name + ": " + label.text.Replace("\n", " "));
        }
        foreach (var image in active.Select(go => go.GetComponent<Image>()).Where(i => i != null))
        {
            text.WriteLine("image " + image.gameObject.name + ": " + (image.sprite == null ? "-" : image.sprite.name) + " fill " + image.fillAmount.ToString("F2"));
        }
        GameObject popups = GameObject.Find("CanvasPopup");
        // Open means a toast, found by its tag, or a direct child of the Panel under CanvasPopup.
        // Without a CanvasPopup, only toasts are listed.
        var open = active.Where(go => go.tag == "Toast" || (popups != null && go.transform.parent == popups.transform.Find("Panel"))).Select(go => go.name);
        text.WriteLine("open: " + string.Join(", ", open));
        var playing = active.Select(go => go.GetComponent<AudioSource>()).Where(s => s != null && s.isPlaying);
        text.Write("playing: " + string.Join(", ", playing.Select(s => s.clip.name + (s.mute ? " (muted)" : string.Empty))));
        return text.ToString();
    }
}
