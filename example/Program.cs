// The start: does the engine's part for the scene Apr03Sample is written for. It builds the scene as the
// engine loads one (components on inactive objects, fields set, objects activated) and runs its frames.
// Usage: dotnet run --project example -- <savestate file>
using System;
using Plundertools;
using UnityEngine;
using UnityHawk;

var emulatorObject = new GameObject("emulator");
emulatorObject.SetActive(false);
var emulator = emulatorObject.AddComponent<Emulator>();
var capture = emulatorObject.AddComponent<CaptureTexture>();
capture.target = new RenderTexture();
var loopIntro = emulatorObject.AddComponent<LoopIntro>();
loopIntro.emulator = emulator;
loopIntro.loopAtFrame = 100;
emulatorObject.SetActive(true);

var inputObject = new GameObject("input");
inputObject.SetActive(false);
var inputProvider = inputObject.AddComponent<InputProvider>();
var analogInput = inputObject.AddComponent<AnalogInputTest>();
analogInput.inputProvider = inputProvider;
analogInput.value = 64;
inputObject.SetActive(true);

var sampleObject = new GameObject("sample");
sampleObject.SetActive(false);
var sample = sampleObject.AddComponent<Apr03Sample>();
sample.emulator = emulator;
sample.savestatePath = args[0];
sample.inputProvider = inputProvider;
sample.blitMaterial = new Material(Shader.Find("Blit"));
sample.loopIntro = true;
sampleObject.SetActive(true);

for (var frame = 1; frame <= 300; frame++)
{
    Engine.Frame();
    if (frame % 30 == 0)
    {
        var held = emulator.heldInputs[(Controller.P1, analogInput.name)];
        Console.WriteLine($"emulator frame {emulator.CurrentFrame}, {analogInput.name} held at {held}, capture drew {capture.target.contents}");
    }
}
