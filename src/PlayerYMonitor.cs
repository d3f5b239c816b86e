/*
 * Keeps playerY updated from the emulator's "SetPlayerY" calls, which pass the value as text that
 * is parsed to a float. Update does nothing further.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityHawk;

[ExecuteInEditMode]
public class PlayerYMonitor : MonoBehaviour
{
    public Emulator Emulator;
    [ReadOnly] public float playerY;
    [ReadOnly] public float unusedProgress;

    private void OnEnable()
    {
        Emulator.RegisterMethod("SetPlayerY", yStr =>
        {
            playerY = float.Parse(yStr);
            return "xyz";
        });
    }

    void Update()
    {
    }
}
