using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the README starts it: a fresh save folder, the host's scenes, and typed
/// commands; everything the game and the commands print is kept in Log.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string DataPath;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public GameRun(string scene = null, string dataPath = null)
    {
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Console.SetOut(log);
        EngineLoop.Reset();
        typeof(Helper.Data).TypeInitializer.Invoke(null, null);
        GameHost.RegisterScenes();
        if (scene != null) Load(scene);
    }

    /// <summary>Loads a scene and runs a frame so it is built.</summary>
    public void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Frame();
    }

    /// <summary>Runs typed commands; returns what they and the game printed meanwhile.</summary>
    public string Run(params string[] commands)
    {
        int start = log.GetStringBuilder().Length;
        foreach (string c in commands) EngineLoop.Execute(c, log);
        return log.ToString().Substring(start);
    }

    public string Log => log.ToString();

    public T Get<T>(string path) where T : Component
    {
        GameObject go = EngineLoop.Find(path);
        Assert.True(go != null, "no object " + path);
        return go.GetComponent<T>();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Console.SetOut(console);
    }
}
