// Stand-in for Unity's UI (Canvas, Font and UnityEngine.UI graphics and buttons): they hold their values, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public int targetDisplay;
    }

    public class Font : Object
    {
        // The Unicode blocks of the Arial typeface: Latin, Greek, Cyrillic, Hebrew, Arabic, punctuation, currency, presentation forms.
        private static readonly char[] arialRanges =
        {
            '\u0000', '\u024F', '\u0370', '\u03FF', '\u0400', '\u052F', '\u0590', '\u05FF', '\u0600', '\u06FF',
            '\u2000', '\u206F', '\u20A0', '\u20CF', '\uFB1D', '\uFEFF'
        };

        private readonly char[] ranges;
        private readonly HashSet<char> characters;
        private Material m_Material;

        public int fontSize = 16;

        public Font() : this("Arial") { }

        public Font(string name)
        {
            this.name = name;
            ranges = arialRanges;
        }

        // Stand-in only: a font that holds exactly the given characters.
        public Font(string name, string characters)
        {
            this.name = name;
            this.characters = new HashSet<char>(characters);
        }

        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" };
                return m_Material;
            }
            set { m_Material = value; }
        }

        public bool HasCharacter(char c)
        {
            if (characters != null) return characters.Contains(c);
            for (int i = 0; i < ranges.Length; i += 2)
                if (c >= ranges[i] && c <= ranges[i + 1]) return true;
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        // Like a Text made in the editor: it starts with the built-in font.
        public Font font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        public int fontSize = 14;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // Stand-in only: whether a click reaches the button, which Unity passes on only while it is active, enabled and interactable.
        public bool Pressable => isActiveAndEnabled && interactable;

        // Stand-in only: a click on the button.
        public bool Press()
        {
            if (!Pressable) return false;
            onClick.Invoke();
            return true;
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : Behaviour { }
}
