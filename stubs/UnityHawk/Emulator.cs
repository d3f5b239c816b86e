// Stand-in for the emulator host: a plain machine with a byte memory and a frame counter, no CPU. LoadRom
// puts a file's bytes in memory; the game's calls into the host are made through CallMethod. It holds the
// inputs it is sent, per controller, for the host to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityHawk
{
    public enum Controller { P1 }

    public struct InputEvent
    {
        public string name;
        public int value;
        public Controller controller;
        public bool isAnalog;

        public InputEvent(string name, int value, Controller controller, bool hold)
        {
            this.name = name;
            this.value = value;
            this.controller = controller;
            isAnalog = false;
        }
    }

    public class InputProvider : MonoBehaviour
    {
        internal readonly Queue<InputEvent> events = new();
        public void AddInputEvent(InputEvent inputEvent) => events.Enqueue(inputEvent);
    }

    public class Emulator : MonoBehaviour
    {
        public InputProvider inputProvider;
        public readonly byte[] memory = new byte[0x200000];
        public readonly Dictionary<(Controller, string), int> heldInputs = new();
        /// <summary>The screen; it records the emulator's name and frame.</summary>
        public RenderTexture Texture { get; } = new();
        public bool IsRunning { get; private set; }
        public int CurrentFrame { get; private set; }
        public int speedPercent { get; private set; } = 100;
        public event Action OnRunning;

        readonly Dictionary<string, Func<string, string>> methods = new();
        readonly List<Action> watches = new();
        string romPath;
        bool paused;

        /// <summary>Running from the next frame.</summary>
        public void LoadRom(string path)
        {
            romPath = path;
            IsRunning = false;
            Restart();
        }

        /// <summary>Frame 0, memory loaded again from the same file.</summary>
        public void Restart()
        {
            Array.Clear(memory);
            File.ReadAllBytes(romPath).CopyTo(memory, 0);
            CurrentFrame = 0;
        }

        public void Pause() => paused = true;
        public void Unpause() => paused = false;
        public void SetSpeedPercent(int percent) => speedPercent = percent;

        /// <summary>Calls onChanged with the signed value of 1, 2 or 4 bytes whenever it differs from the last
        /// one reported, the first reading included.</summary>
        public void WatchSigned(long address, int size, bool isBigEndian, string domain, Action<int> onChanged)
        {
            int? last = null;
            watches.Add(() =>
            {
                var value = 0;
                for (var i = 0; i < size; i++) value |= memory[address + i] << 8 * (isBigEndian ? size - 1 - i : i);
                value = value << 32 - 8 * size >> 32 - 8 * size;
                if (value == last) return;
                last = value;
                onChanged(value);
            });
        }

        public void WriteSigned(long address, int value, int size) => Write(address, value, size);
        public void WriteUnsigned(long address, uint value, int size) => Write(address, value, size);

        void Write(long address, long value, int size)
        {
            for (var i = 0; i < size; i++) memory[address + i] = (byte)(value >> 8 * i);
        }

        public void RegisterMethod(string name, Func<string, string> callback) => methods[name] = callback;
        public void RegisterLuaCallback(string name, Func<string, string> callback) => RegisterMethod(name, callback);

        /// <summary>Host: the game calls a method registered under name.</summary>
        public string CallMethod(string name, string arg) => methods[name](arg);

        void LateUpdate()
        {
            if (romPath == null) return;
            if (!IsRunning)
            {
                IsRunning = true;
                OnRunning?.Invoke();
            }
            else if (!paused)
            {
                CurrentFrame++;
            }
            while (inputProvider && inputProvider.events.TryDequeue(out var e)) heldInputs[(e.controller, e.name)] = e.value;
            foreach (var watch in watches.ToList()) watch();
            Texture.contents = $"{name}@{CurrentFrame}";
        }
    }
}
