/*
 * Each frame, runs source through a chain of materials, alternating between target and a temporary
 * texture built from target, so that the last stage lands in target; ExecuteInEditMode makes this
 * run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlitPipeline : MonoBehaviour
{
    public RenderTexture source;
    public RenderTexture target;
    RenderTexture temp;
    public Material[] materials;

    void OnEnable()
    {
        // Temp takes its settings from target, so target must be assigned before this component is
        // enabled.
        temp = new RenderTexture(target);
    }

    void OnDisable()
    {
        DestroyImmediate(temp);
    }

    void Update()
    {
        for (int i = 0; i < materials.Length; ++i)
        {
            // Each stage reads what the stage before it wrote; with three materials the chain is
            // source→target, target→temp, temp→target.
            RenderTexture src = i == 0 ? source : (i % 2 == 1 ? target : temp);
            RenderTexture dst = (i % 2 == 0) ? target : temp;
            Graphics.Blit(src, dst, materials[i]);
        }
        // An even count ends in temp, so the last stage is copied into target.
        if (materials.Length % 2 == 0)
        {
            Graphics.CopyTexture(temp, target);
        }
    }
}
