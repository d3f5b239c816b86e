/*
 * Each frame, sends the inspector-set value to the assigned input provider as an analog player-one
 * input event under the configured name.
 */
using UnityEngine;
using UnityHawk;

public class AnalogInputTest : MonoBehaviour
{
    public InputProvider inputProvider;
    public string name = "Left Stick Left / Right";
    public int value;

    void Update()
    {
        inputProvider.AddInputEvent(new InputEvent { name = name, value = value, controller = Controller.P1, isAnalog = true });
    }
}
