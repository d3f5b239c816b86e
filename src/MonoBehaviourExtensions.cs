/*
 * Runs an action once on the given MonoBehaviour's coroutine, after a delay in seconds or a number
 * of frame ends, skipping a null action.
 */
using System;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    #region DoAfter

    public static void DoAfterInterval(this MonoBehaviour monoBehaviour, float interval, Action action)
    {
        monoBehaviour.StartCoroutine(DoAfterIntervalCoroutine(interval, action));
    }

    private static System.Collections.IEnumerator DoAfterIntervalCoroutine(float interval, Action action)
    {
        // The delay is in scaled game time.
        yield return new WaitForSeconds(interval);
        action?.Invoke();
    }
    
    public static void DoAfterFrames(this MonoBehaviour monoBehaviour, int frames, Action action)
    {
        monoBehaviour.StartCoroutine(DoAfterFramesCoroutine(frames, action));
    }
    
    private static System.Collections.IEnumerator DoAfterFramesCoroutine(int frames, Action action)
    {
        // A count of zero or less skips the loop, so the action runs at once inside the
        // StartCoroutine call.
        for (var i = 0; i < frames; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        action?.Invoke();
    }

    #endregion
}
