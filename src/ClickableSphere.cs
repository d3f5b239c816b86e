/*
 * Shows the sphere at largeScale during any frame in which Hover was called, and at smallScale
 * otherwise.
 */
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ClickableSphere : MonoBehaviour
{
    public float largeScale = .18f;
    public float smallScale = .17f;

    public Fragment target;

    [SerializeField][ReadOnly]
    bool isHovering;

    void Start()
    {
    }

    void Update()
    {
    }

    void LateUpdate()
    {
        // The flag is applied and then cleared, so Hover must be called every frame before
        // LateUpdate for the sphere to stay large.
        transform.localScale = (isHovering ? largeScale : smallScale) * Vector3.one;
        isHovering = false;
    }

    public void Hover()
    {
        isHovering = true;
    }
}
