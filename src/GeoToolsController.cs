/*
 * One emulator, geotools, acts as a drawing surface whose stroke data becomes controller input for
 * several fps emulators. Once geotools runs, its stroke count, cursor position and the first
 * MaxStrokes stroke words are watched into fields, and once each fps emulator runs, its position
 * and rotation are watched into fpsStates. Each frame, Update turns stroke bits into button
 * events, poses the fps transforms from their watched state, switches the draw or eraser tool on
 * X, pushes a rigidbody under the cursor on Z, and places the UI cursor.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityHawk;

public class GeoToolsController : MonoBehaviour
{
    /// <summary>
    /// Applied to each fps emulator once it starts running.
    /// </summary>
    public int fpsSpeedPercent = 25;
    /// <summary>
    /// World units moved per unit of change in emulator position.
    /// </summary>
    public float fpsScale = 0.01f;
    public float torqueAmount = 1000;
    public Emulator[] fpsEmulators;
    public Transform[] fpsTransforms;
    /// <summary>
    /// Captured in OnEnable so that emulator movement is added as an offset from the scene's
    /// authored layout.
    /// </summary>
    private Vector3[] fpsInitialPositions;
    public Emulator geotools;
    
    /// <summary>
    /// Last values read from one fps emulator's memory. initialX and initialY are the first nonzero
    /// positions seen and act as the origin for movement offsets.
    /// </summary>
    [Serializable]
    public struct FpsState
    {
        public int x;
        public int y;
        public int xRot;
        public int cosR;
        public int sinR;
        public int initialX;
        public int initialY;
    }
    public Camera ViewCamera;

    private long nStrokesAddr = 0x97230;
    private uint strokeStructSize = 0x14;
    private long strokesArrayAddr = 0x145A68;
    private long[] toolAddrs =
    {
        0x990B0,
        0x9976C,
    };
    private uint eraserToolValue = 0xa;
    private uint drawToolValue = 0x9;
    private long cursorXAddr = 0x59E0E;
    private long cursorYAddr = 0x59E12;
    private const long CosRAddr = 0xefb5c;
    private const long SinRAddr = 0xefb64;
    private const long XRotAddr = 0x9c7ec;
    private const long XAddr = 0x20;
    private const long YAddr = 0x28;
    /// <summary>
    /// Cursor coordinates are stored in memory with this offset added; watchers subtract it and
    /// writes add it back.
    /// </summary>
    private int cursorValOffset = 1000;
    private const int MaxStrokes = 50;

    /// <summary>
    /// Two 32-bit words per watched stroke: word 0 at the even index and word 1 at the odd index.
    /// </summary>
    private int[] strokeData = new int[MaxStrokes*2];
    /// <summary>
    /// Button names sent to the fps emulators. Their order and count decide which stroke bit drives
    /// which button.
    /// </summary>
    private string[] inputs = {
        "D-Pad Up",
        "D-Pad Down",
        "D-Pad Left",
        "D-Pad Right",
        "X",
        "△",
        "□",
        "○",
        "L1",
        "R1",
        "L2",
        "R2",
    };
    
    /// <summary>
    /// The raw pitch range from memory, mapped linearly onto -87..87 degrees in Update.
    /// </summary>
    private const int minXRot = -198;
    private const int maxXRot = 492;
    private const float minXAngle = -87;
    private const float maxXAngle = 87;
    private bool eraserTool;
    public RectTransform cursorTransform;
    public int minCursorX;
    public int maxCursorX;
    public int minCursorY;
    public int maxCursorY;
    /// <summary>
    /// Cursor coordinate range in emulator pixels, used to normalise the cursor before placing it
    /// in the UI.
    /// </summary>
    private int screenWidth = 350;
    private int screenHeight = 240;

    [SerializeField] [ReadOnly] private int nStrokes = 0;
    [SerializeField] [ReadOnly] private int cursorX = 0;
    [SerializeField] [ReadOnly] private int cursorY = 0;

    [SerializeField] [ReadOnly] private FpsState[] fpsStates;
    
    private void OnEnable()
    {
        // Update reads fpsStates, fpsTransforms and fpsInitialPositions with the same index as
        // fpsEmulators, so fpsTransforms needs at least as many entries as fpsEmulators.
        fpsStates = new FpsState[fpsEmulators.Length];
        fpsInitialPositions = new Vector3[fpsTransforms.Length];
        for (int i = 0; i < fpsTransforms.Length; i++)
        {
            fpsInitialPositions[i] = fpsTransforms[i].localPosition;
        }
        
        // Watches are registered when geotools starts running, so the stroke and cursor fields
        // stay at their defaults until then.
        geotools.OnRunning += () =>
         {
             geotools.WatchSigned(nStrokesAddr, 4, false, null, val =>
             {
                 nStrokes = val;
             });
             geotools.WatchSigned(cursorXAddr, 2, false, null, val =>
             {
                 cursorX = val - cursorValOffset;
                 // For example, with minCursorX 0 and a raw value of 980, cursorX is -20 and
                 // clamps to 0, so 1000 is written back to memory.
                 var clampedCursorX = Mathf.Clamp(cursorX, minCursorX, maxCursorX);
                 // Write back if clamped
                 if (cursorX != clampedCursorX)
                 {
                     geotools.WriteSigned(cursorXAddr, cursorValOffset + clampedCursorX, 2);
                 }
             });
             geotools.WatchSigned(cursorYAddr, 2, false, null, val =>
             {
                 cursorY = val - cursorValOffset;
                 var clampedCursorY = Mathf.Clamp(cursorY, minCursorY, maxCursorY);
                 // Write back if clamped
                 if (cursorY != clampedCursorY)
                 {
                     geotools.WriteSigned(cursorYAddr, cursorValOffset + clampedCursorY, 2);
                 }
             });
             // Stroke i starts at strokesArrayAddr + i * 0x14; its first two words are watched.
             // idx is copied so each closure keeps its own index.
             for (int i = 0; i < MaxStrokes; i++) 
             {
                 var idx = i;
                 geotools.WatchSigned(strokesArrayAddr + i*strokeStructSize, 4, false, null, val =>
                 {
                     strokeData[idx * 2] = val;
                 });
                 geotools.WatchSigned(strokesArrayAddr + i*strokeStructSize + 4, 4, false, null, val =>
                 {
                     strokeData[idx * 2 + 1] = val;
                 });
             }
         };

        for (int i = 0; i < fpsEmulators.Length; i++)
        {
            var idx = i;
            fpsEmulators[i].OnRunning += () =>
            {
                // Speed and watches are set per emulator when that emulator starts running; idx is
                // copied so each closure keeps its own index.
                fpsEmulators[idx].SetSpeedPercent(fpsSpeedPercent);

                fpsEmulators[idx].WatchSigned(XAddr, 4, false, null, value =>
                {
                    fpsStates[idx].x = value;
                    // Zero means "not yet captured", so the first nonzero X becomes this
                    // emulator's origin.
                    if (fpsStates[idx].initialX == 0)
                        fpsStates[idx].initialX = value;
                });
                fpsEmulators[idx].WatchSigned(YAddr, 4, false, null, value =>
                {
                    fpsStates[idx].y = value;
                    if (fpsStates[idx].initialY == 0)
                        fpsStates[idx].initialY = value;
                });
                fpsEmulators[idx].WatchSigned(XRotAddr, 4, false, null, value =>
                {
                    fpsStates[idx].xRot = value;
                });
                fpsEmulators[idx].WatchSigned(CosRAddr, 4, false, null, value =>
                {
                    fpsStates[idx].cosR = value;

                });
                fpsEmulators[idx].WatchSigned(SinRAddr, 4, false, null, value =>
                {
                    fpsStates[idx].sinR = value;
                });
            };
        }
    }

    /// <summary>
    /// Rebuilt every frame; keys are (fps emulator index, button name), and only pressed buttons
    /// are stored.
    /// </summary>
    private Dictionary<(int, string), bool> currentPresses;
    private void Update()
    {
        // Until geotools is running, no input is sent and no transform is posed.
        if (!geotools.IsRunning)
        {
            return;
        }
        currentPresses = new();
        
        // Only the first MaxStrokes strokes are watched.
        for (int strokeIdx = 0; strokeIdx < Mathf.Min(nStrokes, MaxStrokes); strokeIdx++)
        {
            // Word 0 of a stroke supplies bits 32-63 and word 1 supplies bits 0-31.
            var high = strokeData[strokeIdx * 2];
            var low = strokeData[strokeIdx * 2+1];
            // Masking low stops a negative int from sign-extending into the high 32 bits.
            long combined = ((long)high << 32) | (low & 0xFFFFFFFF);
            for (int bit = 0; bit < 64; bit++)
            {
                bool isPressed = (combined & (1L << bit)) != 0;
                // Example with 12 inputs and 2 emulators: stroke 1, bit 5 gives id 69. That is
                // input 69 % 12 = 9 ("R1") on emulator 69 / 12 % 2 = 1. A key is pressed when any
                // of its ids is set.
                int id = strokeIdx * 64 + bit;
                var fpsIdx = id / inputs.Length % fpsEmulators.Length;
                var inputIdx = id % inputs.Length;
                if (isPressed) currentPresses[(fpsIdx, inputs[inputIdx])] = true;
            }
        }

        for (int i = 0; i < fpsEmulators.Length; i++)
        {
            for (int j = 0; j < inputs.Length; j++)
            {
                    if (inputs[j] != "Start" || i == 0)
                    {
                        var input = inputs[j];
                        var pressed = currentPresses.TryGetValue((i, input), out var b) ? b : false;
                        // Every button on every fps emulator gets an event each frame, with 1 if
                        // pressed and 0 otherwise, so releases are sent explicitly.
                        fpsEmulators[i].inputProvider.AddInputEvent(new InputEvent(input, pressed ? 1 :0, Controller.P1, hold:false));
                    }
            }
            
            var state = fpsStates[i];
            var transform = fpsTransforms[i];
            // Heading in degrees from the watched sine and cosine values. Atan2 covers all
            // quadrants, so sin 0 with a negative cos gives 180.
            float z = Mathf.Atan2(state.sinR, state.cosR) * Mathf.Rad2Deg;
            // For example, xRot 147 sits midway between -198 and 492, giving a pitch of 0.
            // InverseLerp clamps, so values outside the range stop at ±87.
            float x = Mathf.Lerp(minXAngle, maxXAngle, Mathf.InverseLerp(minXRot, maxXRot, state.xRot));
            transform.eulerAngles = new Vector3(0, -z, x);
            // Emulator x drives world x and emulator y drives world z, both scaled by fpsScale; a
            // move of 500 at 0.01 shifts 5 units. Height stays at its initial value.
            transform.localPosition = new Vector3(fpsInitialPositions[i].x +  (state.x - state.initialX) * fpsScale, fpsInitialPositions[i].y, fpsInitialPositions[i].z + (state.y - state.initialY) * fpsScale);
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            // Each press toggles the tool and writes the same value to every tool address.
            eraserTool = !eraserTool;
            for (int i = 0; i< toolAddrs.Length; i++)
                geotools.WriteUnsigned(toolAddrs[i], eraserTool ? eraserToolValue : drawToolValue, 4);
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            // Get cursor screen position
            Vector2 cursorScreenPos = Vector2.zero;
            // With no parent Canvas, the screen position stays at (0, 0), the bottom-left corner.
            Canvas canvas = cursorTransform.GetComponentInParent<Canvas>();
            if (canvas != null)
            {
                cursorScreenPos = RectTransformUtility.WorldToScreenPoint(
                    canvas.worldCamera,
                    cursorTransform.position
                );
            }

            // Raycast from camera through cursor position
            Ray ray = ViewCamera.ScreenPointToRay(cursorScreenPos);
            // Only colliders on the "Water" layer can be hit.
            int waterWall = LayerMask.GetMask("Water");
            if (Physics.Raycast(ray, out var hit, Mathf.Infinity, waterWall))
            {
                if (hit.rigidbody != null)
                {
                    // The same vector is applied both as an impulse torque and as an impulse force
                    // at the hit point, so the body spins and is pushed along world z.
                    var torque = new Vector3(0, 0, torqueAmount);
                    hit.rigidbody.AddTorque(torque, ForceMode.Impulse);
                    hit.rigidbody.AddForceAtPosition(torque, hit.point, ForceMode.Impulse);
                }
            }
        }        

        if (cursorTransform != null)
        {
            RectTransform parentRT = cursorTransform.parent as RectTransform;
            if (parentRT != null)
            {
                // Normalize cursorX and cursorY to 0~1
                float normX = Mathf.Clamp01((float)cursorX / screenWidth);
                // For example, cursorY 120 of 240 gives 0.5, so in a 600-high parent the cursor
                // sits 300 below the anchor.
                float normY = Mathf.Clamp01((float)cursorY / screenHeight);

                // Map normalized positions to the parent's rect size
                float posX = normX * parentRT.rect.width;
                float posY = normY * parentRT.rect.height;

                // Set anchoredPosition (assumes parent is the full screen)
                cursorTransform.anchoredPosition = new Vector2(posX, -posY);
            }
        }
    }
    
}
