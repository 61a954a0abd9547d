using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using QRCoder;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Utils
{
    #region Objects
    // Instancie le prefab pName des Resources et rend son composant de type T (null si le prefab manque).
    public static T CreateObjectWithComponent<T>(string pName)
    {
        object lResult = CreateObjectWithInterface(pName, typeof(T), out GameObject lObject);
        return lResult == null ? default(T) : (T)lResult;
    }

    // Instancie le prefab pName des Resources et rend son composant qui implémente pInterface
    // (null, sans objet, si le prefab manque ou n'en a pas).
    public static object CreateObjectWithInterface(string pName, Type pInterface, out GameObject pObject)
    {
        pObject = null;
        GameObject lPrefab = string.IsNullOrEmpty(pName) ? null : Resources.Load<GameObject>(pName);
        if (lPrefab == null)
        {
            Debug.LogWarning("Prefab introuvable : " + pName);
            return null;
        }
        pObject = UnityEngine.Object.Instantiate(lPrefab);
        Component lComponent = pObject.GetComponent(pInterface);
        if (lComponent == null)
        {
            Debug.LogWarning("Le prefab " + pName + " n'a pas de composant " + pInterface.Name);
            UnityEngine.Object.Destroy(pObject);
            pObject = null;
        }
        return lComponent;
    }

    public static bool IsAssignableFrom(Type pType, Type pInterface)
    {
        return pInterface.IsAssignableFrom(pType);
    }
    #endregion

    #region Parsing
    // "(x,y)" en Vector2 ; une valeur absente ou illisible vaut 0.
    public static Vector2 Str2Vec2(string pText)
    {
        Vector4 lValues = Str2Vec4(pText);
        return new Vector2(lValues.x, lValues.y);
    }

    public static Vector3 Str2Vec3(string pText)
    {
        Vector4 lValues = Str2Vec4(pText);
        return new Vector3(lValues.x, lValues.y, lValues.z);
    }

    public static Vector4 Str2Vec4(string pText)
    {
        float[] lValues = Str2Floats(pText);
        System.Array.Resize(ref lValues, 4);
        return new Vector4(lValues[0], lValues[1], lValues[2], lValues[3]);
    }

    // "(a,b,...)" en nombres, autant que de valeurs écrites.
    public static float[] Str2Floats(string pText)
    {
        string[] lParts = (pText ?? "").Trim().Trim('(', ')').Split(',');
        float[] lValues = new float[lParts.Length];
        for (int i = 0; i < lParts.Length; i++)
        {
            float.TryParse(lParts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out lValues[i]);
        }
        return lValues;
    }

    public static List<string> CreateListFromJSONTable(JSONNode pNode)
    {
        List<string> lResult = new List<string>();
        for (int i = 0; pNode != null && i < pNode.Count; i++)
        {
            lResult.Add(pNode[i].Value);
        }
        return lResult;
    }

    // Durée en secondes affichée en minutes entamées : "12min", "1h05".
    public static string SecondsToDisplayMinutes(int pSeconds)
    {
        int lMinutes = Mathf.CeilToInt(pSeconds / 60f);
        return lMinutes >= 60 ? lMinutes / 60 + "h" + (lMinutes % 60).ToString("00") : lMinutes + "min";
    }
    #endregion

    #region UI
    // Vrai si pOver, ou si le pointeur est sur un élément d'interface.
    public static bool IsPointerOverUIObject(bool pOver)
    {
        return PositionIsOverUIObject(Input.mousePosition, pOver);
    }

    public static bool PositionIsOverUIObject(Vector2 pPosition, bool pOver)
    {
        if (pOver)
        {
            return true;
        }
        EventSystem lEventSystem = EventSystem.current;
        if (lEventSystem == null)
        {
            return false;
        }
        List<RaycastResult> lResults = new List<RaycastResult>();
        lEventSystem.RaycastAll(new PointerEventData(lEventSystem) { position = pPosition }, lResults);
        return lResults.Count > 0;
    }

    // Le RectTransform d'un objet d'interface.
    public static RectTransform RectR(this Transform pTransform)
    {
        return (RectTransform)pTransform;
    }

    // L'image couvre toute la zone en gardant ses proportions (elle peut déborder).
    public static void FitRectTr(this RawImage pImage, RectTransform pArea)
    {
        ScaleRectTr(pImage, pArea, true);
    }

    // L'image tient entière dans la zone en gardant ses proportions.
    public static void LimitRectTr(this RawImage pImage, RectTransform pArea)
    {
        ScaleRectTr(pImage, pArea, false);
    }

    static void ScaleRectTr(RawImage pImage, RectTransform pArea, bool pCover)
    {
        if (pImage.texture == null)
        {
            return;
        }
        Vector2 lTexSize = new Vector2(pImage.texture.width, pImage.texture.height);
        Vector2 lRatio = pArea.rect.size / lTexSize;
        RectTransform lRectTr = pImage.rectTransform;
        lRectTr.anchorMin = lRectTr.anchorMax = lRectTr.pivot = new Vector2(0.5f, 0.5f);
        lRectTr.anchoredPosition = Vector2.zero;
        lRectTr.sizeDelta = lTexSize * (pCover ? Mathf.Max(lRatio.x, lRatio.y) : Mathf.Min(lRatio.x, lRatio.y));
    }

    // Les Graphics de l'élément (et de ses enfants avec pChildren) ne sont plus coupés par un masque parent.
    public static void DisableMaskEffect(RectTransform pRectTr, bool pChildren = false)
    {
        foreach (Graphic lGraphic in pChildren ? pRectTr.GetComponentsInChildren<Graphic>(true) : pRectTr.GetComponents<Graphic>())
        {
            lGraphic.maskable = false;
        }
    }

    public static Sprite StringToQRCode(string pText, Color pBackground, Color pForeground, int pSize = 256)
    {
        using (QRCodeGenerator lGenerator = new QRCodeGenerator())
        using (QRCodeData lData = lGenerator.CreateQrCode(pText ?? "", QRCodeGenerator.ECCLevel.M))
        {
            List<BitArray> lModules = lData.ModuleMatrix;
            int lCount = lModules.Count;
            Color32[] lPixels = new Color32[pSize * pSize];
            for (int y = 0; y < pSize; y++)
            {
                for (int x = 0; x < pSize; x++)
                {
                    // Les lignes de la texture partent du bas
                    lPixels[y * pSize + x] = lModules[(pSize - 1 - y) * lCount / pSize][x * lCount / pSize] ? pForeground : pBackground;
                }
            }
            Texture2D lTexture = new Texture2D(pSize, pSize);
            lTexture.filterMode = FilterMode.Point;
            lTexture.SetPixels32(lPixels);
            lTexture.Apply();
            return Sprite.Create(lTexture, new Rect(0, 0, pSize, pSize), new Vector2(0.5f, 0.5f));
        }
    }
    #endregion

    #region Maths
    // Angle signé (degrés) de pVector par rapport à pForward autour de pAxis, positif dans le sens horaire vu du dessus,
    // ou l'inverse avec pClockwise.
    public static float AngleOffAroundAxis(Vector3 pVector, Vector3 pForward, Vector3 pAxis, bool pClockwise)
    {
        float lAngle = Vector3.SignedAngle(Vector3.ProjectOnPlane(pForward, pAxis), Vector3.ProjectOnPlane(pVector, pAxis), pAxis);
        return pClockwise ? -lAngle : lAngle;
    }
    #endregion
}
