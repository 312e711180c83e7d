/*
 * Drives the game from the console: the constructor builds a Scene and steps one frame, Main reads
 * one command a line, Run turns it into engine input, and Screen renders the state as text. Game
 * time moves only through Frames, one fixed Engine.Step of FrameTime each, so every input command
 * steps at least one frame before the screen is read. Argument, index and format errors from typed
 * input are caught in Run and printed on one line starting with "?".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part. Builds the scene, runs frames of 1/60 s of game time and reads
/// typed commands, one a line, printing what the screen shows after each.
/// Usage: Example [data folder] (default data/, where saved games and the capture go).
/// </summary>
public class Program
{
    /// <summary>
    /// Also turns wait seconds into a frame count.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public readonly Scene scene;

    public Program(string dataPath)
    {
        scene = new Scene(dataPath);
        Frames(1);
    }

    public static void Main(string[] args)
    {
        var program = new Program(args.Length > 0 ? args[0] : "data");
        Console.WriteLine("Brick breaker. Commands: drag X1 Y1 X2 Y2 | wait S | key escape | click OBJECT METHOD [ARG] | open OBJECT | close OBJECT | pause | resume | quit");
        Console.Write(program.Screen());
        string line;
        // Ends at end of input or on a line reading quit after trimming; blank lines neither step
        // nor print.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                program.Run(line);
                Console.Write(program.Screen());
            }
        }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(FrameTime);
        }
    }

    /// <summary>
    /// Runs one typed command. An unknown command or object is said on one line.
    /// </summary>
    public void Run(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps; Main
        // never passes a blank line, so words[0] exists there.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "drag":
                    Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
                    break;
                case "wait":
                    // Seconds round to frames: wait 1.5 gives 1.5 / (1/60) = 90 frames, and wait
                    // 0.01 gives 0.6, so one frame.
                    Frames(Mathf.RoundToInt(Number(words[1]) / FrameTime));
                    break;
                case "key":
                    if (words[1] != "escape")
                    {
                        throw new ArgumentException("unknown key " + words[1]);
                    }
                    Engine.PressKey(KeyCode.Escape);
                    Frames(1);
                    break;
                case "click":
                    // Shown refuses objects not active in hierarchy; an optional fourth word goes
                    // along as the message argument, otherwise null.
                    Shown(words[1]).SendMessage(words[2], words.Length > 3 ? words[3] : null);
                    Frames(1);
                    break;
                case "open":
                case "close":
                    // Uses Find, not Shown, so a hidden object can be opened.
                    Find(words[1]).SetActive(words[0] == "open");
                    Frames(1);
                    break;
                case "pause":
                case "resume":
                    Engine.SetApplicationPause(words[0] == "pause");
                    Frames(1);
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            // Argument errors print their own message; a missing word or an unparseable number
            // prints the generic line naming the command.
            Console.WriteLine("? " + (e is ArgumentException ? e.Message : words[0] + ": numbers missing or not numbers"));
        }
    }

    private static float Number(string word)
    {
        // Invariant culture keeps '.' as the decimal point on any locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A finger down at x1,y1 (screen pixels, origin bottom left), moved to x2,y2 over six
    /// frames, then lifted.
    /// </summary>
    private void Drag(float x1, float y1, float x2, float y2)
    {
        const int Moves = 6;
        // i runs 0 to 6, so both ends are included: drag 0 0 600 0 passes x = 0, 100, ..., 600
        // with a frame each, and the release adds an eighth frame.
        for (int i = 0; i <= Moves; i++)
        {
            Engine.SetPointer(true, new Vector2(x1 + (x2 - x1) * i / Moves, y1 + (y2 - y1) * i / Moves));
            Frames(1);
        }
        Engine.SetPointer(false, new Vector2(x2, y2));
        Frames(1);
    }

    private GameObject Find(string name)
    {
        GameObject obj;
        // Registered objects are found even when hidden; any other name falls back to
        // GameObject.Find.
        if (!scene.objects.TryGetValue(name, out obj))
        {
            obj = GameObject.Find(name);
        }
        if (obj == null)
        {
            throw new ArgumentException("no object " + name);
        }
        return obj;
    }

    private GameObject Shown(string name)
    {
        GameObject obj = Find(name);
        if (!obj.activeInHierarchy)
        {
            throw new ArgumentException(name + " is not on screen");
        }
        return obj;
    }

    /// <summary>
    /// What the screen shows: the texts, the board top to bottom (brick value, o ball item,
    /// * star, . empty), the shop's balls when it is open, and the open menus.
    /// </summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        // Empty or fully transparent texts are left out.
        sb.AppendLine("texts: " + string.Join(" | ", Engine.FindAll<Text>()
            .Where(t => t.text.Length > 0 && t.color.a > 0f)
            .Select(t => t.gameObject.name + " " + t.text)));

        var cells = new string[9, 7];
        foreach (TargetCtrl target in Engine.FindAll<TargetCtrl>())
        {
            Vector3 pos = target.transform.position;
            // Row 0 is the top: y = BoardHeight/2 - BrickSize/2 gives row 0, and each BrickSize
            // lower adds one; columns count the same way from the left edge at -BoardWidth/2.
            int row = Mathf.RoundToInt((BattleCtrl.BoardHeight / 2 - BattleCtrl.BrickSize / 2 - pos.y) / BattleCtrl.BrickSize);
            int col = Mathf.RoundToInt((pos.x + BattleCtrl.BoardWidth / 2 - BattleCtrl.BrickSize / 2) / BattleCtrl.BrickSize);
            // Targets off the 9 by 7 grid are skipped; two targets rounding to one cell keep the
            // later one.
            if (row >= 0 && row < 9 && col >= 0 && col < 7)
            {
                cells[row, col] = target.type == TargetCtrl.TargetType.Brick ? target.GetComponent<BrickCtrl>().value.ToString() :
                    target.type == TargetCtrl.TargetType.ItemBall ? "o" : "*";
            }
        }
        for (int row = 0; row < 9; row++)
        {
            sb.Append("  ");
            for (int col = 0; col < 7; col++)
            {
                // Cells are right-aligned in four characters, with '.' when empty.
                sb.Append((cells[row, col] ?? ".").PadLeft(4));
            }
            sb.AppendLine();
        }

        List<BallShopItemCtrl> items = Engine.FindAll<BallShopItemCtrl>();
        if (items.Count > 0)
        {
            sb.AppendLine("shop: " + string.Join(" ", items.Select(item => item.ballImage.sprite.name +
                (item.lockObj.activeSelf ? "(locked)" : "") + (item.bounder.activeSelf ? "(selected)" : ""))));
        }
        // Lists menus in the order Scene added them, and only those active in hierarchy.
        sb.AppendLine("menus: " + string.Join(" ", scene.menus.Where(m => m.activeInHierarchy).Select(m => m.name)));
        return sb.ToString();
    }
}
