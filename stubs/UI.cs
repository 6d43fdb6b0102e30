// Stand-in for Unity's UnityEngine.UI, not the package: the slider and texts that src/ calls.
using System;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float minValue = 0;
        public float maxValue = 1;
        float m_Value;

        // Kept within minValue..maxValue, as a health bar's value is
        public float value
        {
            get => m_Value;
            set => m_Value = Math.Clamp(value, minValue, maxValue);
        }
    }

    public class Text : Component
    {
        string m_Text;
        Color m_Color = Color.white;
        float m_Alpha = 1;

        public string text
        {
            get => m_Text;
            set
            {
                if (value != m_Text)
                {
                    Engine.Print(gameObject.name + " text " + value);
                }
                m_Text = value;
            }
        }

        /// <summary>
        /// Duration and flags are ignored, so the colour changes at once, whereas Unity fades it
        /// over the duration; CrossFadeAlpha below does likewise.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            if (targetColor != m_Color)
            {
                Engine.Print(gameObject.name + " color " + targetColor);
            }
            m_Color = targetColor;
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (alpha != m_Alpha)
            {
                Engine.Print(gameObject.name + " alpha " + alpha);
            }
            m_Alpha = alpha;
        }
    }
}
