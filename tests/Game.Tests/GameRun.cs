using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityFramework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the host does, one fresh start a test: the loop and every singleton reset, its own data folder,
/// the server's stand-in answering on 127.0.0.1:8090 (the address of ConfigManager's settings file).
/// </summary>
public static class GameRun
{
    private static HttpListener _server;

    public static string DataFolder { get; private set; }

    /// <summary>
    /// The errors and exceptions logged since the last reset.
    /// </summary>
    public static readonly List<string> Errors = new List<string>();

    static GameRun()
    {
        // The in-process server's answers and the game's reads share the thread pool; enough threads keep both moving.
        ThreadPool.SetMinThreads(32, 32);
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                Errors.Add(condition + "\n" + stackTrace);
            }
        };
    }

    /// <summary>
    /// A fresh player: no objects, no listeners, no singletons, empty prefs; the host's prefab table.
    /// </summary>
    public static void Reset(bool server = true)
    {
        PlayerLoop.Reset();
        Errors.Clear();
        BroadcastManager.CleanUp();
        foreach (Type type in typeof(Client).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!type.IsGenericTypeDefinition && field.FieldType == type && !field.IsInitOnly && !field.IsLiteral)
                {
                    field.SetValue(null, null);
                }
            }
        }
        DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        Application.persistentDataPath = DataFolder;
        Host.FillPrefabs();
        Server(server);
    }

    /// <summary>
    /// Starts or stops the server's stand-in.
    /// </summary>
    public static void Server(bool on)
    {
        global::Server.DataPath = Path.Combine(AppContext.BaseDirectory, "data");
        if (on && _server == null)
        {
            _server = global::Server.Start(8090);
        }
        else if (!on && _server != null)
        {
            _server.Stop();
            _server.Close();
            _server = null;
        }
    }

    /// <summary>
    /// The boot scene: a fresh player with the boot object.
    /// </summary>
    public static void Boot(bool server = true)
    {
        Reset(server);
        Host.Boot();
    }

    /// <summary>
    /// Steps frames until done() holds or maxSeconds of game time have passed; each frame also gives the
    /// server's answers a moment of wall-clock time to arrive.
    /// </summary>
    public static bool Until(Func<bool> done, float maxSeconds = 60f)
    {
        float end = Time.time + maxSeconds;
        while (!done())
        {
            if (Time.time > end || PlayerLoop.QuitRequested)
            {
                return done();
            }
            PlayerLoop.Step();
            Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>
    /// Runs the given seconds of game time.
    /// </summary>
    public static void Run(float seconds)
    {
        Until(() => false, seconds);
    }

    /// <summary>
    /// The open screen of that type, or null.
    /// </summary>
    public static T Screen<T>() where T : UIBase
    {
        T ui = UnityEngine.Object.FindObjectOfType<T>();
        return ui != null && ui.gameObject.activeInHierarchy ? ui : null;
    }

    /// <summary>
    /// Boots and runs until the main menu is open with its intro played.
    /// </summary>
    public static UIMainMenu ToMainMenu(bool server = true)
    {
        Boot(server);
        Assert.True(Until(() => Screen<UIMainMenu>() != null, 120f), "the main menu never opened");
        return Screen<UIMainMenu>();
    }
}
