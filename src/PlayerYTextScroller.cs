/*
 * Scrolls a text rect within its container in step with the player Y reported by the emulator,
 * from the start at Y 0 to the end at Y -8600.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityHawk;

[ExecuteInEditMode]
public class PlayerYTextScroller : MonoBehaviour
{
    public Emulator Emulator;
    [ReadOnly] public float playerY;
    [ReadOnly] public float scrollT;

    public RectTransform container;
    public RectTransform text;

    private const float beginningY = 0;
    private const float endY = -8600;
    
    private void OnEnable()
    {
        Emulator.RegisterMethod("SetPlayerY", yStr =>
        {
            playerY = float.Parse(yStr);
            // InverseLerp clamps: Y -4300 gives 0.5, values above 0 give 0, and values below -8600
            // give 1.
            scrollT = Mathf.InverseLerp(beginningY, endY, playerY);
            return "xyz";
        });
    }

    void Update()
    {
        var overflow = text.rect.height - container.rect.height;
        // overflow is how much taller the text is than its container; at scrollT 1 the text moves
        // up by the full overflow.
        var lerpedY = Mathf.Lerp(0, overflow, scrollT);
        text.anchoredPosition = new Vector2(0, lerpedY);
    }
}
