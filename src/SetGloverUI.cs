using TMPro;
using UnityEngine;

/// <summary>
/// Shows value as the text on this object.
/// </summary>
public class SetGloverUI : MonoBehaviour
{
    public int value;
    private TMP_Text text;

    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    void Update()
    {
        text.text = value.ToString();
    }
}
