/*
 * Gives each test a fresh scene. The constructor clears PlayerPrefs, marks videos ready, and
 * clears RockPlantBonus's private static rockPlant through reflection so that no plant carries
 * over from an earlier test. It then collects Unity log messages into log, builds the scene and,
 * by default, runs one frame. The helpers find objects by hierarchy path; Transform.Find returns
 * null for a missing path, so the calls after it throw. Test parallelization is off because this
 * state is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene built by the example, as the game starts: Awake on load, then one frame.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly GameManager game;
    protected readonly GUIManager gui;
    protected readonly List<string> log = new List<string>();

    protected SceneTest(bool runFirstFrame = true)
    {
        PlayerPrefs.DeleteAll();
        AdsHelpers.videoReady = true;
        // GetField returns null if the field isn't found, and the SetValue call then throws.
        typeof(RockPlantBonus).GetField("rockPlant", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // The handler is hooked before Build so messages logged during startup are captured too;
        // Dispose unhooks it.
        Application.logMessageReceived += OnLog;
        game = Scene.Build();
        gui = game.GUI;
        if (runFirstFrame)
        {
            Frames(1);
        }
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        log.Add(condition);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    /// <summary>
    /// Each frame advances the game clock by the given seconds, 0.25 by default, so Frames(3, 1f)
    /// covers three seconds.
    /// </summary>
    protected static void Frames(int count, float seconds = 0.25f)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(seconds);
        }
    }

    /// <summary>
    /// Invokes onClick directly, skipping raycasts and the button's interactable state.
    /// </summary>
    protected static void Click(Transform parent, string path)
    {
        parent.Find(path).GetComponent<Button>().onClick.Invoke();
    }

    protected static string Text(Transform parent, string path)
    {
        return parent.Find(path).GetComponent<Text>().text;
    }

    protected static bool Active(Transform parent, string path)
    {
        return parent.Find(path).gameObject.activeSelf;
    }

    protected Transform Window(string name)
    {
        return gui.GetWindow(name).transform;
    }

    protected void SetVariable(string name, object value)
    {
        // Values are stored as strings through ToString, so an int finish time becomes its decimal
        // text.
        GameConfiguration.customVariables[name] = value.ToString();
    }

    protected int Count(int itemId)
    {
        return game.gameState.GetWarehouseCount(itemId);
    }
}
