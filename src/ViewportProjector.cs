/*
 * Projects the target through a camera described by cameraFov and cameraAspect, and places this
 * object in normalised units where ±1 is the view edge. It then optionally clamps the object
 * inside a rect on Camera.main's screen.
 */
using UnityEngine;

public class ViewportProjector : MonoBehaviour
{
    public Transform cameraTransform;
    public Transform target;

    public float cameraFov = 60f;
    public float cameraAspect = 1.333f;
    public RectTransform clampInside;

    void Update()
    {
        Vector3 viewSpace = cameraTransform.InverseTransformPoint(target.position);

        float fovRad = cameraFov * Mathf.Deg2Rad;
        float halfHeight = Mathf.Tan(fovRad / 2f);
        float halfWidth = halfHeight * cameraAspect;

        // Perspective divide by depth and half-extent. With fov 60, halfHeight is about 0.577, so
        // a point at y 0.577 and z 1 lands at y 1, the top edge.
        float x = (viewSpace.x / (viewSpace.z * halfWidth));
        float y = (viewSpace.y / (viewSpace.z * halfHeight));

        transform.localPosition = new Vector3(x, y, transform.localPosition.z);

        // clamping
        if (clampInside != null)
        {
            Vector2 pos = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 min = Camera.main.WorldToScreenPoint(clampInside.TransformPoint(clampInside.rect.min));
            Vector3 max = Camera.main.WorldToScreenPoint(clampInside.TransformPoint(clampInside.rect.max));

            var clamped = new Vector2(
                Mathf.Clamp(pos.x, min.x, max.x),
                Mathf.Clamp(pos.y, min.y, max.y)
            );
            
            // The clamped screen point is converted back at 10 units in front of Camera.main, so
            // clamping also sets the object's depth.
            Vector3 newPos = Camera.main.ScreenToWorldPoint(new Vector3(clamped.x, clamped.y, 10));
            transform.position = newPos;
        }
    }
}
