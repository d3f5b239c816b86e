/*
 * Restarts the emulator whenever its frame counter reaches loopAtFrame, so the opening frames play
 * on repeat, in edit mode as well.
 */
using UnityEngine;
using UnityHawk;

[ExecuteInEditMode]
public class LoopIntro : MonoBehaviour
{
    public Emulator emulator;
    public int loopAtFrame = 8600;

    void Update()
    {
        var frame = emulator.CurrentFrame;
        if (frame >= loopAtFrame)
        {
            emulator.Restart();
        }
    }
}
