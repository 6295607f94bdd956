using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test boots the example's scenes on a fresh engine with its own persistentDataPath and a
/// seeded Random, and drives them with the host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Logs = new List<string>();
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        UnityHost.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        UnityEngine.Random.InitState(7);
        Application.logMessageReceived += OnLog;
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        lock (Logs)
            Logs.Add(condition);
    }

    protected bool Logged(string text)
    {
        lock (Logs)
            return Logs.Exists(l => l.Contains(text));
    }

    /// <summary>
    /// Boots into the game scene, which takes the loading second. A save made first (gamesPlayed above 0)
    /// skips the tutorial.
    /// </summary>
    protected void Boot(int gamesPlayed = 0, Action<DataAccess.PlayerData> save = null, float seconds = 1.1f)
    {
        if (gamesPlayed > 0 || save != null)
        {
            var data = new DataAccess.PlayerData();
            data.Data.GamesPlayed = gamesPlayed;
            save?.Invoke(data);
            Directory.CreateDirectory(dataPath);
            File.WriteAllText(Path.Combine(dataPath, "playerdata.json"), JsonConvert.SerializeObject(data));
        }

        Scenes.Boot();
        UnityHost.Run(seconds);
    }

    /// <summary>
    /// Boots past the tutorial, then leaves the run for the main menu as a player would.
    /// </summary>
    protected void ToMenu(int gamesPlayed = 1, Action<DataAccess.PlayerData> save = null)
    {
        Boot(gamesPlayed, save);
        Do("tap GameMaster.PauseGame", "tap MainMenu.ExitToMainMenu", "wait 0.1");
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Host.Execute(command);
    }

    protected static string Screen
    {
        get { return Host.Screen(); }
    }

    protected static DataAccess.PlayerData Data
    {
        get { return DataAccess.DA.Data; }
    }

    protected static DataAccess.PlayerData Saved()
    {
        return JsonConvert.DeserializeObject<DataAccess.PlayerData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerdata.json")));
    }

    protected static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    protected static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        UnityHost.Reset();
        if (Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
    }
}
