using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example's scene in a fresh data folder, started with a fixed random seed, driven by the
/// example's own commands; what the stand-ins print is kept in Output.
/// </summary>
public sealed class Game : IDisposable
{
    public const string StraightUp = "drag 540 1000 540 700";

    public readonly string dataPath = Path.Combine(Path.GetTempPath(), "brick-tests", Guid.NewGuid().ToString("N"));
    public Program program;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter standardOut = Console.Out;

    public Game()
    {
        Application.persistentDataPath = dataPath;
        Engine.rethrowErrors = true;
        Console.SetOut(output);
    }

    public string Output { get { return output.ToString(); } }

    /// <summary>
    /// Starts the app, or starts it again on the same saved data.
    /// </summary>
    public Game Start(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        program = new Program(dataPath);
        return this;
    }

    /// <summary>
    /// Runs the commands and returns the screen printed after the last.
    /// </summary>
    public string Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            program.Run(command);
        }
        return program.Screen();
    }

    public GameObject Find(string name)
    {
        return program.scene.objects[name];
    }

    public bool IsShown(string menu)
    {
        return Find(menu).activeInHierarchy;
    }

    /// <summary>
    /// The cells of one board row (0 is the top) as printed.
    /// </summary>
    public string[] Row(int row)
    {
        string[] lines = program.Screen().Split('\n');
        return lines[1 + row].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    }

    public static float X(int col) { return -BattleCtrl.BoardWidth / 2 + BattleCtrl.BrickSize / 2 + col * BattleCtrl.BrickSize; }
    public static float Y(int row) { return BattleCtrl.BoardHeight / 2 - BattleCtrl.BrickSize / 2 - row * BattleCtrl.BrickSize; }

    /// <summary>
    /// A saved game, written as BattleCtrl writes one, for the next Start to restore.
    /// </summary>
    public void SaveGame(int level, int balls, params (TargetCtrl.TargetType type, int col, int row, int value)[] targets)
    {
        var sb = new StringBuilder();
        foreach (var t in targets)
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}_", (int)t.type, X(t.col), Y(t.row), t.value));
        }
        SaveRaw(sb.ToString(), level, balls);
    }

    public void SaveRaw(string data, int level, int balls)
    {
        PlayerPrefs.SetString("BattleCtrl_KeySaveDataStr", data);
        PlayerPrefs.SetInt("BattleCtrl_KeySaveBrickValue", level);
        PlayerPrefs.SetInt("BattleCtrl_KeySaveBallAmount", balls);
        PlayerPrefs.SetInt(BattleCtrl.KeyHasSaveData, 1);
    }

    public void Dispose()
    {
        Console.SetOut(standardOut);
        Application.systemLanguage = SystemLanguage.English;
        Time.timeScale = 1f;
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }
}
