/*
 * Cycles a material's "_Tex0" through the emulators' textures, advancing one emulator per frame
 * and wrapping at the end.
 */
using UnityEngine;
using UnityHawk;

public class EmulatorTextureStrobe : MonoBehaviour
{
    public Material cxMaterial;
    public Emulator[] emulators;
    public int index;

    void Update()
    {
        index = (index + 1) % emulators.Length;
        cxMaterial.SetTexture("_Tex0", emulators[index].Texture);
    }
}
