/*
 * Builds a meter from alternating left and right arrow presses and drains it over time. Each
 * counted press also punches the UI's scale, and the meter's whole-number part goes to the UI.
 */
using UnityEngine;
using DG.Tweening;
using NaughtyAttributes;

public class DanceControls : MonoBehaviour
{
    public SetGloverUI setGloverUI;
    public Transform gloverUITransform;

    public float bumpAmount = 1;
    public float decreaseAmount = .5f;
    bool lastPressedLeft;

    public float punch = 1;
    public float punchDuration = 1;
    public float punchVibrato = 10;
    public float punchElastic = 1;

    [ReadOnly]
    public float value;

    void OnEnable()
    {
        value = 0;
    }

    void Update()
    {
        // With decreaseAmount 0.5, the meter drains half a point per second.
        value -= decreaseAmount * Time.deltaTime;

        bool didBump = false;
        // Only alternation counts: a second left press in a row adds nothing, and because
        // lastPressedLeft starts false, the first counted press must be left.
        if (Input.GetKeyDown(KeyCode.LeftArrow) && !lastPressedLeft)
        {
            lastPressedLeft = true;
            didBump = true;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) && lastPressedLeft)
        {
            lastPressedLeft = false;
            didBump = true;
        }
        if (didBump)
        {
            value += bumpAmount;
            gloverUITransform.DOPunchScale(punch * Vector3.one, punchDuration, (int)punchVibrato, punchElastic);
        }

        // The clamp keeps the meter from going negative; the int cast truncates, so 1.9 shows as
        // 1.
        value = Mathf.Max(0, value);
        setGloverUI.value = (int)value;
    }
}
