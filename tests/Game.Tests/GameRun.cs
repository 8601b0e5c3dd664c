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
        foreach (Type type in typeof(Helper.Data).Assembly.GetTypes()) ResetStatics(type);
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

    /// <summary>
    /// Gives a game type's statics the values of a fresh run (singletons, events such as
    /// TouchManager's click listeners, Helper.Data): each field its default, then the static
    /// initializer again (reflection's TypeInitializer.Invoke does nothing on .NET 10).
    /// </summary>
    static void ResetStatics(Type type)
    {
        if (type.ContainsGenericParameters) return;
        foreach (var f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
        if (type.TypeInitializer == null) return;
        var reset = new System.Reflection.Emit.DynamicMethod("Reset", null, Type.EmptyTypes, type.Module, true);
        var il = reset.GetILGenerator();
        il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
        il.Emit(System.Reflection.Emit.OpCodes.Ret);
        reset.Invoke(null, null);
    }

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
