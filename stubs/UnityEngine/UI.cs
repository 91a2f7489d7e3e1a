// Stand-in for the Unity engine's UI (UnityEngine.UI.dll): components hold their state and raise their events; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;

        // Measured, not rendered: a Latin character is half the font size wide, any other a full size; a line is 1.15 sizes high.
        public float preferredWidth
        {
            get
            {
                float max = 0;
                foreach (string line in Plain().Split('\n'))
                {
                    float w = 0;
                    foreach (char c in line) w += c < 0x2E80 ? fontSize * 0.5f : fontSize;
                    max = Math.Max(max, w);
                }
                return max;
            }
        }

        public float preferredHeight { get { return Plain().Split('\n').Length * fontSize * 1.15f; } }

        string Plain() { return System.Text.RegularExpressions.Regex.Replace(text ?? "", "<[^>]*>", ""); }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        internal Sprite _overrideSprite;
        public Sprite overrideSprite { get { return _overrideSprite ?? sprite; } set { _overrideSprite = value; } }
        public float fillAmount = 1f;

        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }

        public Rect GetPixelAdjustedRect()
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect();
            return new Rect(r.x, r.y, Mathf.Floor(r.width + 0.5f), Mathf.Floor(r.height + 0.5f));
        }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public ColorBlock colors;

        // The selection the keys would move from in Unity; here only remembered.
        public static Selectable selected { get; private set; }
        public void Select() { selected = this; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Nothing in this stub invokes onClick; in Unity a click or submit on an interactable
        /// button does.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f;
        /// <summary>
        /// Changing minValue or maxValue here leaves value as it is, whereas Unity's setters clamp
        /// the value again and may raise onValueChanged.
        /// </summary>
        public float maxValue = 1f;
        float _value;

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float size = 0.2f;
        float _value;

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        public bool isFocused { get; private set; }
        public bool wasCanceled { get { return false; } } // no cancel key reaches a field here
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }

        // Editing begins; a host types by setting text and ends it with DeactivateInputField.
        public void ActivateInputField() { isFocused = true; }

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(_text);
        }
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight = -1;
        public float preferredWidth = -1;
    }
}
