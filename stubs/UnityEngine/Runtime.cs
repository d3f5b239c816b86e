// Stand-in for the rest of the Unity engine that the scripts touch: time, input (which the host drives),
// the application, logging, serialization attributes, text assets, the audio mixer, UI images, events
// and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
        internal static int frameCount;
    }

    public enum KeyCode { LeftArrow, RightArrow, X, Z }

    public static class Input
    {
        static float wheel;
        static readonly HashSet<KeyCode> pressed = new();

        /// <summary>Host: the mouse wheel turns (up above 0) during the next frame.</summary>
        public static void TurnWheel(float amount) => wheel = amount;

        /// <summary>Host: the key goes down during the next frame.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? wheel : 0;
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        internal static void Clear()
        {
            wheel = 0;
            pressed.Clear();
        }
    }

    public static class Application
    {
        /// <summary>The host sets it false for edit mode.</summary>
        public static bool isPlaying = true;

        /// <summary>Sends OnApplicationQuit to the scene's scripts.</summary>
        public static void Quit()
        {
            foreach (var b in Engine.Live()) b.Send("OnApplicationQuit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public abstract class PropertyAttribute : Attribute { }
    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    public class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Texture texture;
        public Material material;
        public virtual Material materialForRendering => material;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Records the scene asked for; no scene is built.</summary>
    public static class SceneManager
    {
        public static string requestedScene;
        public static void LoadScene(string sceneName) => requestedScene = sceneName;
    }
}
