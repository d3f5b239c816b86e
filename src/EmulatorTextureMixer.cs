/*
 * Each frame, in edit mode too, gives the mixing material the emulator count, each emulator's
 * texture and scale, and the threshold.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EmulatorTextureMixer : MonoBehaviour
{
    [System.Serializable]
    public class CxEmulator
    {
        public UnityHawk.Emulator EmulatorHost;
        public float scale = 1;
    }

    public CxEmulator[] emulators;

    public Material mat;
    public float threshold;

    void Start()
    {
    }

    void Update()
    {
        mat.SetFloat("_NTextures", emulators.Length);
        // Property names follow array position; for example, the third entry sets _Tex2 and
        // _Scale2.
        for(int i = 0; i < emulators.Length; ++i)
        {
            mat.SetTexture($"_Tex{i}", emulators[i].EmulatorHost.Texture);
            mat.SetFloat($"_Scale{i}", emulators[i].scale);
        }

        mat.SetFloat("_Threshold", threshold);
    }
}
