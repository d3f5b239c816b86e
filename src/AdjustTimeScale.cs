/*
 * Mouse-wheel input moves Unity's global time scale in 0.1 steps, keeps the physics step in
 * proportion to it, and shows the rounded value on a TextMeshPro label on the same object. On
 * quit, both values go back to their defaults.
 */
using UnityEngine;
using TMPro;

public class AdjustTimeScale : MonoBehaviour
{
    private TextMeshProUGUI textMesh;

    void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            if (Time.timeScale < 1f)
            {
                Time.timeScale += 0.1f;
            }
            // Scaling fixedDeltaTime from the 0.02 s default keeps the number of physics steps per
            // scaled second constant; at scale 0.5 the step is 0.01 s.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2).ToString();
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            // Scroll down only subtracts from half a step above 0.1, so the lowest scale is about 0.1
            // even after the 0.1 steps have drifted below 0.2.
            if (Time.timeScale >= 0.15f)
            {
                Time.timeScale -= 0.1f;
            }
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2).ToString();
            }
        }
    }

    void OnApplicationQuit()
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
    }
}
