/*
 * Keeps a shared registry of named style sheets. Each sheet maps a key to a raw JSON value; style
 * files fill the sheets and typed getters read them back. GetStyle creates an empty sheet on first
 * request, so it never returns null, and a sheet can be requested before any file fills it.
 * LoadStyleFromModule merges file entries into these sheets, and Reset discards them. Getters
 * parse the stored text on each call, starting from GetRaw, which returns an empty string for a
 * missing key. ApplyOnText copies the Text_Style keys onto a UI Text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

// Une feuille de style nommée ("ref") : clé -> valeur, lue dans les fichiers de styles (tableau de { "ref": nom, clé: valeur }).
// Couleurs "(r,g,b[,a])" en 0-255, vecteurs "(x,y[,z,w])", images et objets 3D par nom de média.
public class Style
{
    #region Styles
    /// <summary>
    /// Shared by every caller and keyed by the "ref" name; a null name is stored under the empty
    /// name.
    /// </summary>
    static Dictionary<string, Style> mStyles = new Dictionary<string, Style>();

    readonly string mName;
    /// <summary>
    /// Holds only non-null values read from files; a later file overwrites an earlier value for the
    /// same key.
    /// </summary>
    readonly Dictionary<string, JSONNode> mValues = new Dictionary<string, JSONNode>();

    Style(string pName)
    {
        mName = pName;
    }

    /// <summary>
    /// Works as get-or-create, so callers keep the same instance across later loads until Reset
    /// replaces the registry.
    /// </summary>
    public static Style GetStyle(string pName)
    {
        // Null becomes the empty name because a Dictionary throws on a null key.
        pName = pName ?? "";
        if (!mStyles.TryGetValue(pName, out Style lStyle))
        {
            lStyle = new Style(pName);
            mStyles.Add(pName, lStyle);
        }
        return lStyle;
    }

    public static List<Style> GetAllStyles()
    {
        // Returns a copy, so callers can iterate while new styles are being created.
        return new List<Style>(mStyles.Values);
    }

    public static void Reset(string pPath = "")
    {
        // Replaces the registry rather than clearing it. Sheets already handed out keep their
        // values but are no longer returned by GetStyle.
        mStyles = new Dictionary<string, Style>();
        if (!string.IsNullOrEmpty(pPath))
        {
            LoadStyleFromModule(pPath);
        }
    }

    // Ajoute les styles d'un fichier ; un style déjà connu reçoit les nouvelles valeurs.
    public static void LoadStyleFromModule(string pPath)
    {
        // A missing file is skipped and the existing styles stay untouched.
        if (!File.Exists(pPath))
        {
            return;
        }

        JSONNode lStyles;
        try
        {
            lStyles = JSON.Parse(File.ReadAllText(pPath));
        }
        catch (System.Exception e)
        {
            Debug.LogError("Fichier de styles illisible : " + pPath + " : " + e.Message);
            return;
        }

        // Entries are applied in file order. Two entries with the same "ref" merge into one sheet,
        // and the later value wins for each key.
        for (int i = 0; i < lStyles.Count; i++)
        {
            Style lStyle = GetStyle(lStyles[i]["ref"]);
            foreach (KeyValuePair<string, JSONNode> lValue in lStyles[i])
            {
                // "ref" names the sheet and is not stored as a value. A JSON null is skipped, so
                // it cannot erase a value set by an earlier file.
                if (lValue.Key != "ref" && !lValue.Value.IsNull)
                {
                    lStyle.mValues[lValue.Key] = lValue.Value;
                }
            }
        }
    }
    #endregion

    #region Getters
    /// <summary>
    /// Arrays give one string per item, so {a: "x", b: ["y","z"]} yields three strings, in
    /// dictionary order.
    /// </summary>
    public List<string> GetAllValues()
    {
        List<string> lValues = new List<string>();
        foreach (JSONNode lValue in mValues.Values)
        {
            if (lValue.IsArray)
            {
                foreach (JSONNode lItem in lValue.Values)
                {
                    lValues.Add(lItem.Value);
                }
            }
            else
            {
                lValues.Add(lValue.Value);
            }
        }
        return lValues;
    }

    public string GetRaw(string pKey)
    {
        return mValues.TryGetValue(pKey, out JSONNode lValue) ? lValue.Value : "";
    }

    /// <summary>
    /// True even when the stored value is an empty string, unlike InfoExistAndNotNullOrEmpty.
    /// </summary>
    public bool InfoExist(InfosEnum pKey)
    {
        return mValues.ContainsKey(pKey.Value);
    }

    public bool InfoExistAndNotNullOrEmpty(InfosEnum pKey)
    {
        return !string.IsNullOrEmpty(GetRaw(pKey.Value));
    }

    public string GetString(InfosEnum pKey)
    {
        return GetRaw(pKey.Value);
    }

    public int GetInteger(InfosEnum pKey)
    {
        // The cast truncates toward zero, so 12.7 gives 12 and -1.5 gives -1.
        return (int)GetFloat(pKey);
    }

    public float GetFloat(InfosEnum pKey)
    {
        float[] lNumbers = GetNumbers(pKey);
        // Only the first parsed number counts; when nothing parses, the result is 0.
        return lNumbers.Length > 0 ? lNumbers[0] : 0;
    }

    public Color GetColor(InfosEnum pKey)
    {
        float[] lRgba = GetNumbers(pKey);
        // Fewer than three parsed numbers gives white.
        if (lRgba.Length < 3)
        {
            return Color.white;
        }
        // Channels are scaled from 0-255 to 0-1, and alpha defaults to opaque: (255,0,0) gives
        // (1,0,0,1).
        return new Color(lRgba[0] / 255f, lRgba[1] / 255f, lRgba[2] / 255f, lRgba.Length > 3 ? lRgba[3] / 255f : 1);
    }

    public Vector2 GetVec2(InfosEnum pKey)
    {
        // Reads the same text as GetVec4 and drops z and w.
        Vector4 lVec = GetVec4(pKey);
        return new Vector2(lVec.x, lVec.y);
    }

    public Vector3 GetVec3(InfosEnum pKey)
    {
        Vector4 lVec = GetVec4(pKey);
        return new Vector3(lVec.x, lVec.y, lVec.z);
    }

    public Vector4 GetVec4(InfosEnum pKey)
    {
        return Utils.Str2Vec4(GetRaw(pKey.Value));
    }

    public Sprite GetSprite(InfosEnum pKey)
    {
        return MediaManager.GetInstance().GetSprite(GetString(pKey));
    }

    public Sprite[] GetSpriteArray(InfosEnum pKey)
    {
        // A missing key gives an empty array and a single value gives one sprite. An array gives
        // one sprite per item, in order.
        if (!mValues.TryGetValue(pKey.Value, out JSONNode lValue))
        {
            return new Sprite[0];
        }
        if (!lValue.IsArray)
        {
            return new Sprite[] { GetSprite(pKey) };
        }
        Sprite[] lSprites = new Sprite[lValue.Count];
        for (int i = 0; i < lValue.Count; i++)
        {
            // Each JSON item is passed as a media name through SimpleJSON's implicit string
            // conversion.
            lSprites[i] = MediaManager.GetInstance().GetSprite(lValue[i]);
        }
        return lSprites;
    }

    public Texture2D GetTexture2D(InfosEnum pKey, FilterMode pFilter, TextureWrapMode pWrap)
    {
        return MediaManager.GetInstance().GetTexture(GetString(pKey), pFilter, pWrap);
    }

    public GameObject Get3DObject(InfosEnum pKey)
    {
        return Load3DObject(GetString(pKey));
    }

    // Un style complet décrit un objet 3D : l'objet porte le nom du style.
    public static GameObject Get3DObjectFromCompleteStyle(Style pStyle)
    {
        // The sheet's own name, not any of its keys, serves as the media or prefab name.
        return Load3DObject(pStyle.mName);
    }

    // Maillage téléchargé (média) sinon prefab des Resources.
    static GameObject Load3DObject(string pName)
    {
        // An empty name returns null before any media or Resources lookup.
        if (string.IsNullOrEmpty(pName))
        {
            return null;
        }
        // A downloaded media file takes precedence. The new object gets a mesh and a renderer, and
        // no material is set here.
        if (File.Exists(MediaManager.GetInstance().GetFile(pName)))
        {
            GameObject lObject = new GameObject(pName);
            lObject.AddComponent<MeshFilter>().sharedMesh = MediaManager.GetInstance().GetMesh(pName);
            lObject.AddComponent<MeshRenderer>();
            return lObject;
        }
        // Falls back to a Resources prefab of that name, and returns null when neither source
        // exists.
        GameObject lPrefab = Resources.Load<GameObject>(pName);
        return lPrefab != null ? Object.Instantiate(lPrefab) : null;
    }

    float[] GetNumbers(InfosEnum pKey)
    {
        return Utils.Str2Floats(GetRaw(pKey.Value));
    }
    #endregion

    #region Text
    public static void ApplyOnText(string pStyleName, Text pText)
    {
        // An unknown name creates an empty sheet, which leaves the text unchanged.
        GetStyle(pStyleName).ApplyOnText(pText);
    }

    // Applique les clés Text_Style présentes dans le style.
    public void ApplyOnText(Text pText)
    {
        if (pText == null)
        {
            return;
        }
        if (InfoExist(Text_Style.TextColor))
        {
            pText.color = GetColor(Text_Style.TextColor);
        }
        if (InfoExist(Text_Style.FontSize))
        {
            pText.fontSize = GetInteger(Text_Style.FontSize);
        }
        if (InfoExistAndNotNullOrEmpty(Text_Style.Font))
        {
            Font lFont = MediaManager.GetInstance().GetFont(GetString(Text_Style.Font));
            // A font name that does not resolve keeps the current font.
            pText.font = lFont != null ? lFont : pText.font;
        }
        if (InfoExist(Text_Style.FontStyle))
        {
            string lFontStyle = GetString(Text_Style.FontStyle);
            // Uses case-sensitive substring checks, so "bold italic" gives BoldAndItalic and
            // "Bold" matches nothing.
            bool lBold = lFontStyle.Contains("bold");
            bool lItalic = lFontStyle.Contains("italic");
            pText.fontStyle = lBold && lItalic ? FontStyle.BoldAndItalic : lBold ? FontStyle.Bold : lItalic ? FontStyle.Italic : FontStyle.Normal;
        }
        // TextAnchor counts in rows of three, so value/3 gives the row and value%3 the column;
        // MiddleRight (5) is row 1, column 2.
        int lRow = (int)pText.alignment / 3;
        int lColumn = (int)pText.alignment % 3;
        if (InfoExist(Text_Style.VerticalAlign))
        {
            // An unknown word gives IndexOf -1, which is clamped to 0, so "centre" resets the row
            // to top instead of keeping it.
            lRow = System.Math.Max(0, System.Array.IndexOf(new[] { "top", "middle", "bottom" }, GetString(Text_Style.VerticalAlign)));
        }
        if (InfoExist(Text_Style.HorizontalAlign))
        {
            lColumn = System.Math.Max(0, System.Array.IndexOf(new[] { "left", "center", "right" }, GetString(Text_Style.HorizontalAlign)));
        }
        // Either axis can change alone: "bottom" on an UpperRight text gives row 2, column 2,
        // which is LowerRight (8).
        pText.alignment = (TextAnchor)(lRow * 3 + lColumn);
        if (InfoExist(Text_Style.Overflow))
        {
            // Any value other than exactly "true" turns overflow off, giving wrap and truncate.
            bool lOverflow = GetString(Text_Style.Overflow) == "true";
            pText.horizontalOverflow = lOverflow ? HorizontalWrapMode.Overflow : HorizontalWrapMode.Wrap;
            pText.verticalOverflow = lOverflow ? VerticalWrapMode.Overflow : VerticalWrapMode.Truncate;
        }
        if (InfoExist(Text_Style.AutoSize))
        {
            pText.resizeTextForBestFit = GetString(Text_Style.AutoSize) == "true";
        }
        // Rewrites the text itself, so it has effect only after the text is assigned, and a later
        // assignment undoes it.
        if (GetString(Text_Style.Case) == "upper")
        {
            pText.text = pText.text.ToUpper();
        }
        else if (GetString(Text_Style.Case) == "lower")
        {
            pText.text = pText.text.ToLower();
        }
    }
    #endregion
}
