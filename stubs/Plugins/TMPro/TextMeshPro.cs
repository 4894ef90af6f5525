// Stand-in for TextMesh Pro's text components (plugin stand-in, not the vendor's code): they keep what is set.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Left, Center }

    public abstract class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
        public float fontSize { get; set; } = 36;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.Left;
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
