/*
 * Each press of an input action moves a target pitch up or down by a random amount. Every frame,
 * the current pitch glides toward that target and is written to the mixer's "Pitch" parameter.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;

public class Apr09Audio : MonoBehaviour
{
    public AudioMixer mixer;
    public InputActionReference action;
    public float smoothTime = 0.5f;
    public float minDelta = .1f;
    public float maxDelta = .3f;
    public float minPitch = .5f;
    public float maxPitch = 2f;

    [ReadOnly] public float pitch;
    [ReadOnly] public float targetPitch;

    private float _vel;

    private void Start()
    {
        action.action.Enable();
        action.action.performed += OnPress;
    }

    private void OnDestroy()
    {
        action.action.performed -= OnPress;
    }

    private void OnPress(InputAction.CallbackContext ctx)
    {
        float delta = Random.Range(minDelta, maxDelta);
        // The integer Random.Range excludes its max, so this gives 0 or 1, which maps to -1 or +1.
        int direction = Random.Range(0, 2) * 2 - 1;

        float test = targetPitch + direction * delta;
        // If the step would leave the open range (minPitch, maxPitch), it goes the other way. For
        // example, a target of 1.9 with delta 0.2 upward would give 2.1, so the target becomes 1.7
        // instead.
        if (!(minPitch < test) || !(test < maxPitch))
        {
            direction = -direction;
        }

        targetPitch += direction * delta;
    }
    
    void Update()
    {
        pitch = Mathf.SmoothDamp(pitch, targetPitch, ref _vel, smoothTime);
        mixer.SetFloat("Pitch", pitch);
    }
}
