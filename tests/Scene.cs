using System.IO;
using UnityEngine;
using UnityHawk;
using Xunit;

// The engine stand-in is one static player loop, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene and builds its own as the engine loads one: components on
/// an inactive object, fields set, then the object activated.</summary>
public abstract class SceneTest
{
    protected SceneTest() => Engine.Reset();

    protected static T Add<T>(string name = null, Transform parent = null) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        gameObject.transform.parent = parent;
        return gameObject.AddComponent<T>();
    }

    protected static T Activate<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    protected static string Rom(params byte[] bytes)
    {
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, bytes);
        return path;
    }

    /// <summary>An emulator that runs from the next frame, taking its inputs from its own provider.</summary>
    protected static Emulator RunningEmulator(string name = "emulator")
    {
        var emulator = new GameObject(name).AddComponent<Emulator>();
        emulator.inputProvider = emulator.gameObject.AddComponent<InputProvider>();
        emulator.LoadRom(Rom(1, 2, 3));
        return emulator;
    }

    protected static Material Mat(string name) => new(Shader.Find(name));
}
