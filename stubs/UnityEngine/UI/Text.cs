// Stand-in for Unity's UI Text, Font, TextGenerator and text enums: text settings and approximate measurement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Font : Object
    {
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
    }

    // Approximate metrics: a character is half the font size wide, a line is fontSize × lineSpacing high.
    public class TextGenerator
    {
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            return LineWidths(str, settings, false).DefaultIfEmpty(0).Max();
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            return LineWidths(str, settings, true).Count * settings.fontSize * settings.lineSpacing;
        }

        // Words wrap within generationExtents.x when wrapping is asked for and the settings wrap.
        static List<float> LineWidths(string str, TextGenerationSettings settings, bool wrap)
        {
            List<float> widths = new List<float>();
            if (string.IsNullOrEmpty(str))
            {
                return widths;
            }
            float charWidth = settings.fontSize * 0.5f;
            bool wraps = wrap && settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0;
            float maxWidth = wraps ? settings.generationExtents.x : float.MaxValue;
            foreach (string paragraph in str.Replace("\r", "").Split('\n'))
            {
                float line = -charWidth;
                foreach (string word in paragraph.Split(' '))
                {
                    float width = (word.Length + 1) * charWidth;
                    if (line > 0 && line + width > maxWidth)
                    {
                        widths.Add(line);
                        line = word.Length * charWidth;
                    }
                    else
                    {
                        line += width;
                    }
                }
                widths.Add(Math.Max(line, 0));
            }
            return widths;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public float lineSpacing = 1;
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;

        /// <summary>
        /// The font, fontStyle and best-fit settings play no part in the size here, unlike Unity,
        /// where glyph sizes come from the font.
        /// </summary>
        public float preferredWidth => new TextGenerator().GetPreferredWidth(text, GetGenerationSettings(Vector2.zero));

        public float preferredHeight => new TextGenerator().GetPreferredHeight(text, GetGenerationSettings(new Vector2(rectTransform.rect.width, 0)));

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                fontSize = fontSize,
                lineSpacing = lineSpacing,
                horizontalOverflow = horizontalOverflow,
                generationExtents = extents
            };
        }
    }
}
