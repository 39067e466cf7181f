using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from fresh saved state (its own persistentDataPath), an empty engine, the
/// game's statics as at load, and a fixed random seed.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "casegame-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable(Application.DataPathVariable, dataPath);
        Reset();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }

    private static Dictionary<FieldInfo, object> initialStatics;

    private static void Reset()
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(1);
        // The values at load, read before any game code runs; the collections were empty then.
        if (initialStatics == null)
        {
            initialStatics = StaticFields().ToDictionary(f => f, f => f.GetValue(null));
        }
        foreach (var pair in initialStatics)
        {
            var value = pair.Value;
            pair.Key.SetValue(null, value is ICollection && !(value is Array) ? Activator.CreateInstance(value.GetType()) : value);
        }
    }

    private static IEnumerable<FieldInfo> StaticFields()
    {
        var game = typeof(Inventory).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains('<')).ToList();
        // The singletons' and view controllers' statics live in their closed generic bases.
        var bases = game.SelectMany(t => new[] { t.BaseType, t.BaseType?.BaseType })
            .Where(t => t != null && t.IsGenericType && t.Assembly == typeof(Inventory).Assembly);
        return game.Concat(bases).Distinct()
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
    }

    /// <summary>The scene built and run for half a second, as at the game's start.</summary>
    protected void Start()
    {
        GameScene.Build();
        Program.Run(0.5f);
    }

    /// <summary>Quits as the back key does, then starts again on the same saved state.</summary>
    protected void Restart()
    {
        EngineLoop.Shutdown();
        Reset();
        Start();
    }

    /// <summary>The player's command, as the host takes it; fails when it does not fit.</summary>
    protected void Do(string command, int n = -1)
    {
        Assert.Null(Program.Command(command, n));
    }

    protected static ZALVITIAAlertViewController Alert
    {
        get { return ZALVITIAAlertViewController.Instance; }
    }

    protected static bool IsOpen<T>() where T : FMGUIViewController<T>, new()
    {
        return FMGUIManager.IsViewControllerTypePresent<T>();
    }

    protected static AdManager Ads
    {
        get { return AdManager.Instance; }
    }

    /// <summary>A case saved in the player's inventory.</summary>
    protected static void SaveCase(string name)
    {
        new ORJsonSerializer<LocalCase>().SerializeData(name, "LocalInventory/Cases", new LocalCase { name = name });
    }

    /// <summary>The files saved in that folder of persistentDataPath.</summary>
    protected string[] SavedFiles(string folder)
    {
        string path = Path.Combine(dataPath, folder);
        return Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];
    }

    /// <summary>What the engine, the stand-ins and the game log while the action runs.</summary>
    protected static string Logged(Action action)
    {
        var saved = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(saved);
        }
        return log.ToString();
    }
}
