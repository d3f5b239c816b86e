using UnityEngine;
using UnityHawk;

namespace Plundertools
{
    /// <summary>
    /// While enabled, draws the screen of the emulator on this object through blitMaterial into target.
    /// </summary>
    public class CaptureTexture : MonoBehaviour
    {
        public Material blitMaterial;
        public RenderTexture target;

        void Update()
        {
            Graphics.Blit(GetComponent<Emulator>().Texture, target, blitMaterial);
        }
    }
}
