// Stand-in for the Unity engine's UI and TextMesh Pro types: only the members that the game's
// scripts call. Not Unity's code.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public Material material;
    }

    public class Text : Behaviour { public string text = ""; }

    public class InputField : Behaviour { public string text = ""; }

    public class Button : Behaviour { public bool interactable = true; }

    public class Slider : Behaviour { public float value; }

    public class ScrollRect : Behaviour { public float verticalNormalizedPosition = 1; }
}

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TextMeshPro : Component
    {
        public TextAlignmentOptions alignment;
        public float fontSize;
        public string text;
        public Color color;
    }
}
