using System;
using UnityEngine;

/// <summary>
/// One part of a Sequencer's run. Its siblings are the other fragments.
/// </summary>
public class Fragment : MonoBehaviour
{
    /// <summary>
    /// Activates the fragment so what it holds starts, then reports back.
    /// </summary>
    public void Prepare(Action onPrepared)
    {
        gameObject.SetActive(true);
        onPrepared();
    }

    /// <summary>
    /// Leaves this fragment the only active one among its siblings.
    /// </summary>
    public void Solo()
    {
        foreach (Transform sibling in transform.parent)
        {
            sibling.gameObject.SetActive(sibling == transform);
        }
    }
}
