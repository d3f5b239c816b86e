/*
 * Checks GeoToolsController, which links a drawing-tool emulator to two FPS emulators through
 * their memory. The constructor builds a 700 by 480 canvas, a cursor on it, two FPS transforms, a
 * camera and cursor limits of 300 by 200. It then runs one frame so all three emulators are
 * running. Tests write memory with WriteSigned, run frames so the watches report, and read back
 * held inputs, transforms, clamped memory or rigidbody motion.
 */
using System;
using UnityEngine;
using UnityHawk;
using Xunit;

public class GeoToolsControllerTests : SceneTest
{
    readonly Emulator geotools;
    readonly Emulator[] fps;
    readonly GeoToolsController controller;

    public GeoToolsControllerTests()
    {
        geotools = RunningEmulator("geotools");
        fps = new[] { RunningEmulator("fps0"), RunningEmulator("fps1") };
        var screen = new GameObject("screen", typeof(RectTransform));
        screen.AddComponent<Canvas>();
        ((RectTransform)screen.transform).rect = new Rect(0, 0, 700, 480);
        controller = Add<GeoToolsController>();
        controller.geotools = geotools;
        controller.fpsEmulators = fps;
        controller.fpsTransforms = new[] { new GameObject().transform, new GameObject().transform };
        controller.ViewCamera = new GameObject("camera").AddComponent<Camera>();
        controller.cursorTransform = (RectTransform)new GameObject("cursor", typeof(RectTransform)).transform;
        controller.cursorTransform.parent = screen.transform;
        (controller.maxCursorX, controller.maxCursorY) = (300, 200);
        Activate(controller);
        Engine.Frame();
    }

    /// <summary>
    /// Reads what an FPS emulator holds for a P1 input; the dictionary throws if that input was
    /// never sent, so a 0 here means a release was sent.
    /// </summary>
    int Held(int emulator, string input) => fps[emulator].heldInputs[(Controller.P1, input)];

    [Fact]
    public void StrokeBitsPressTheirButtonsAndReleaseTheRest()
    {
        // More strokes than the 50 watched; the later zero strokes must not release earlier presses.
        geotools.WriteSigned(0x97230, 60, 4);
        // Stroke 0's first word is the mask's high half: its bit 8 is id 40 (fps1 "X"), bit 16 id 48 (fps0 "D-Pad Up").
        geotools.WriteSigned(0x145A68, 1 << 8 | 1 << 16, 4);
        // Its second word is the low half: bit 4 is id 4 (fps0 "X").
        geotools.WriteSigned(0x145A68 + 4, 1 << 4, 4);
        // The watches report in the geotools LateUpdate. The events that follow reach heldInputs
        // when an FPS emulator drains its provider, which can fall in the next frame.
        Engine.Frames(2);
        Assert.Equal((1, 1, 1, 0), (Held(1, "X"), Held(0, "D-Pad Up"), Held(0, "X"), Held(1, "D-Pad Up")));
        // Clearing the high half releases fps1's X, while fps0's X, set from the low half, stays
        // held.
        geotools.WriteSigned(0x145A68, 0, 4);
        Engine.Frames(2);
        Assert.Equal((0, 1), (Held(1, "X"), Held(0, "X")));
    }

    [Fact]
    public void FpsPositionAndTurnAreMirroredOntoTheTransform()
    {
        fps[0].WriteSigned(0x20, 1000, 4);
        fps[0].WriteSigned(0x28, 2000, 4);
        Engine.Frame();
        fps[0].WriteSigned(0x20, 1100, 4);
        fps[0].WriteSigned(0x28, 1800, 4);
        fps[0].WriteSigned(0x9c7ec, 147, 4);
        fps[0].WriteSigned(0xefb64, 1, 4);
        Engine.Frames(2);
        var transform = controller.fpsTransforms[0];
        // (1, -2) fits the move from (1000, 2000) to (1100, 1800) at one unit per 100.
        Assert.Equal((1, -2), (transform.localPosition.x, transform.localPosition.z));
        var facing = transform.rotation * Vector3.forward;
        Assert.Equal(-1, facing.x, 3);
        Assert.Equal(0, facing.y, 3);
    }

    [Fact]
    public void CursorIsClampedInMemoryAndPlacedOnTheUi()
    {
        geotools.WriteSigned(0x59E0E, 1000 + 500, 2);
        geotools.WriteSigned(0x59E12, 1000 + 120, 2);
        Engine.Frames(3);
        // X is written 500 past 1000 and is clamped in the game's memory to 1000 + maxCursorX =
        // 1300.
        Assert.Equal(1300, BitConverter.ToInt16(geotools.memory, 0x59E0E));
        // On the UI the offsets 300 and 120 appear doubled, with y flipped: 600 and -240.
        Assert.Equal(600, controller.cursorTransform.anchoredPosition.x, 3);
        Assert.Equal(-240, controller.cursorTransform.anchoredPosition.y, 3);
    }

    [Fact]
    public void KeyXTogglesEraserAndDrawOnBothTools()
    {
        Input.PressKey(KeyCode.X);
        Engine.Frame();
        // Both tools' words change together on each press, first to 0xa, then back to 9.
        Assert.Equal((0xaU, 0xaU), (BitConverter.ToUInt32(geotools.memory, 0x990B0), BitConverter.ToUInt32(geotools.memory, 0x9976C)));
        Input.PressKey(KeyCode.X);
        Engine.Frame();
        Assert.Equal((9U, 9U), (BitConverter.ToUInt32(geotools.memory, 0x990B0), BitConverter.ToUInt32(geotools.memory, 0x9976C)));
    }

    [Fact]
    public void KeyZPushesOnlyAWaterBodyUnderTheCursor()
    {
        controller.torqueAmount = 5;
        var ray = controller.ViewCamera.ScreenPointToRay(controller.cursorTransform.position);
        // Layer 4 is Unity's built-in Water layer. The layer-0 wall sits nearer on the same cursor
        // ray, yet only the water should move.
        var water = Body(ray.origin + ray.direction * 10, 4);
        var wall = Body(ray.origin + ray.direction * 5, 0);
        Input.PressKey(KeyCode.Z);
        Engine.Frame();
        Assert.Equal((0, 0, 5), (water.velocity.x, water.velocity.y, water.velocity.z));
        Assert.Equal(5, water.angularVelocity.z);
        Assert.Equal(0, wall.velocity.magnitude);
    }

    static Rigidbody Body(Vector3 position, int layer)
    {
        var body = new GameObject { layer = layer };
        body.transform.position = position;
        body.AddComponent<SphereCollider>();
        return body.AddComponent<Rigidbody>();
    }
}
