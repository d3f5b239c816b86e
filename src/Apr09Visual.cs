/*
 * Every frame, a material's hue shift, saturation and contrast are driven from three separate
 * Perlin noise tracks sampled at hueSpeed times the time. Each track is centred on its base value
 * and scaled by its own factor.
 */
using UnityEngine;

public class Apr09Visual : MonoBehaviour
{
    public Material TargetMaterial;

    public float hueBase = 0.5f;
    public float hueSpeed = 10f;
    public float hueScale = 1f;
    public float satScale = 0.1f;
    public float conScale = 0.1f;
    
    void Start()
    {
        
    }

    void Update()
    {
        // Repeat wraps the hue into [0, 1).
        float h = Mathf.Repeat(hueBase + hueScale * (Mathf.PerlinNoise(0f, hueSpeed * Time.time) - .5f), 1f);
        float s = 1 + satScale * (Mathf.PerlinNoise(1000, hueSpeed * Time.time) - .5f);
        float c = 1 + conScale * (Mathf.PerlinNoise(2000, hueSpeed * Time.time) - .5f);
        TargetMaterial.SetFloat("_HueShift", h);
        TargetMaterial.SetFloat("_Saturation", s);
        TargetMaterial.SetFloat("_Contrast", c);
    }
}
