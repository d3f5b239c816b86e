// Stand-in for TextMeshPro's text components: they hold their text and font size; nothing is drawn.
namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text;
        public float fontSize;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
