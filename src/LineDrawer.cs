using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs in edit mode too, so lines follow their transforms in the scene view.
/// </summary>
[ExecuteInEditMode]
public class LineDrawer : MonoBehaviour
{
    [System.Serializable]
    public class Line
    {
        public Transform start;
        public Transform end;
    }

    public List<Line> lines = new();
    public Material lineMaterial;
    public float lineWidth = 0.1f;

    void OnEnable()
    {
        // Ensure each line start has a LineRenderer
        foreach (var line in lines)
        {
            // The renderer lives on the start transform. Lines added after enabling get one in
            // Update.
            if (!line.start.GetComponent<LineRenderer>())
            {
                line.start.gameObject.AddComponent<LineRenderer>();
            }
        }
    }

    void Update()
    {
        foreach (var line in lines)
        {
            var lr = line.start.GetComponent<LineRenderer>();
            if (!lr) lr = line.start.gameObject.AddComponent<LineRenderer>();
            lr.SetPositions(new[] {line.start.position, line.end.position});

            // Width and material are applied every frame, so inspector changes show at once.
            lr.startWidth = lineWidth;
            lr.endWidth = lineWidth;

            lr.material = lineMaterial;
        }

    }


}
