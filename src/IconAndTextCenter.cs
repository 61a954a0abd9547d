/*
 * Places an optional icon and a label side by side in a HorizontalLayoutGroup, wrapping the label
 * at spaces so it stays under a width limit. SetIconAndText sets up the child Image and Text, pads
 * the left side from the icon width, calls SetText to wrap the label, then forces an immediate
 * layout rebuild so the sizes are correct in the same frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconAndTextCenter : MonoBehaviour
{
    /// <summary>
    /// Same as the full overload, but the icon is tinted white.
    /// </summary>
    public void SetIconAndText(Sprite icon, Vector2 iconSize, string text, int maxTextWidth)
    {
        SetIconAndText(icon, iconSize, text, maxTextWidth, Color.white);
    }

    public void SetIconAndText(Sprite icon, Vector2 iconSize, string text, int maxTextWidth, Color pColor)
    {
        Image lIcon = GetComponentInChildren<Image>();
        if (icon != null)
        {
            lIcon.sprite = icon;
            lIcon.color = pColor;
            lIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, iconSize.x);
            lIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, iconSize.y);
            lIcon.gameObject.SetActive(true);
        }
        else
        {
            // With no sprite, the icon collapses to zero width and is hidden, but the padding
            // below still uses iconSize.x.
            lIcon?.rectTransform?.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
            lIcon?.gameObject?.SetActive(false);
        }

        // Left padding is half the icon width, so a 60-wide icon gives 30.
        GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(Mathf.RoundToInt(iconSize.x / 2f), 0, 0, 0);

        Text lText = GetComponentInChildren<Text>();
        lText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, iconSize.y);
        SetText(text, lText, maxTextWidth);

        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
    }

    private void SetText(string text, Text pTxt, int maxTextWidth)
    {
        TextGenerationSettings lSettings = pTxt.GetGenerationSettings(((RectTransform)transform).rect.size);
        TextGenerator lGenerator = new TextGenerator();

        // Wraps only when the whole string is too wide. Each word is measured with a leading
        // space, and the first word never breaks. With a limit of 350 and two words measuring 200
        // each, the second word starts a new line and the line width restarts at 200.
        if (lGenerator.GetPreferredWidth(text, lSettings) > maxTextWidth)
        {
            string[] lWords = text.Split(' ');
            text = "";
            float lLineWidth = 0f;
            for (int i = 0; i < lWords.Length; i++)
            {
                float lWordWidth = lGenerator.GetPreferredWidth(" " + lWords[i], lSettings);
                if (lLineWidth + lWordWidth > maxTextWidth && i != 0)
                {
                    text = text + "\n" + lWords[i];
                    lLineWidth = lWordWidth;
                }
                else
                {
                    lLineWidth += lWordWidth;
                    if (i != 0)
                    {
                        text += " ";
                    }
                    text += lWords[i];
                }
            }
        }

        pTxt.text = text;
    }
}
