/*
 * When enabled, passes savestatePath to the emulator's LoadRom, hands the emulator the input
 * provider, and sets the blit material and intro looping on components found on the emulator's
 * object.
 */
using UnityEngine;
using UnityHawk;

public class Apr03Sample : MonoBehaviour
{
    public Emulator emulator;
    public string savestatePath;
    public InputProvider inputProvider;
    public Material blitMaterial;
    public bool loopIntro;

    void OnEnable()
    {
        emulator.LoadRom(savestatePath);
        emulator.inputProvider = inputProvider;
        // GetComponent finds nothing if CaptureTexture or LoopIntro is absent, so setting the
        // field then fails.
        emulator.GetComponent<Plundertools.CaptureTexture>().blitMaterial = blitMaterial;
        emulator.GetComponent<LoopIntro>().enabled = loopIntro;
    }
}
