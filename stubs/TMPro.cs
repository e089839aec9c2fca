// Stand-in for the engine's TextMeshPro text: it holds what is set on it.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center
    }

    public class TextMeshProUGUI : Component
    {
        public string text;
        public float fontSize;
        public TextAlignmentOptions alignment;
        public Color color;
    }
}
