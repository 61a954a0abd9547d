/*
 * Loads image files into textures or sprites, and rewrites image files resized or as thumbnails.
 * Conversion runs through Read, then Scale for a bilinear CPU resample when a size change is
 * needed, then Write, which picks JPEG or PNG by extension. The conversions destroy every texture
 * they create once it is written.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class TexturesUtils
{
    #region Load
    // La texture du fichier, null s'il n'existe pas (l'image d'erreur de Unity s'il est illisible).
    public static Texture2D TextureFromFile(string pPath, FilterMode pFilter = FilterMode.Bilinear, TextureWrapMode pWrap = TextureWrapMode.Repeat)
    {
        if (!File.Exists(pPath))
        {
            return null;
        }
        // The 2x2 size is only a placeholder, since LoadImage resizes the texture to the decoded
        // image.
        Texture2D lTexture = new Texture2D(2, 2);
        lTexture.LoadImage(File.ReadAllBytes(pPath));
        lTexture.filterMode = pFilter;
        lTexture.wrapMode = pWrap;
        return lTexture;
    }

    public static Sprite SpriteFromFile(string pPath)
    {
        Texture2D lTexture = TextureFromFile(pPath, FilterMode.Bilinear, TextureWrapMode.Clamp);
        return lTexture == null ? null : Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
    }

    public static IEnumerator TextureFromFile_Coroutine(string pPath, RawImage pImage)
    {
        // Waits one frame, so the file is read after the caller has carried on.
        yield return null;
        pImage.texture = TextureFromFile(pPath, FilterMode.Trilinear, TextureWrapMode.Clamp);
    }
    #endregion

    #region Conversion
    // Réenregistre l'image (JPEG ou PNG selon son extension), réduite dans pMaxWidth x pMaxHeight si pResize.
    public static void ConvertImage(string pPath, int pMaxWidth, int pMaxHeight, bool pResize, int pQuality)
    {
        Texture2D lTexture = Read(pPath);
        // Takes the tighter ratio, capped at 1, so an image is only ever shrunk. For example,
        // 4000x3000 into 1920x1080 gives min(0.48, 0.36) = 0.36, which is 1440x1080.
        float lScale = Mathf.Min(1f, Mathf.Min(pMaxWidth / (float)lTexture.width, pMaxHeight / (float)lTexture.height));
        if (pResize && lScale < 1f)
        {
            Texture2D lSource = lTexture;
            lTexture = Scale(lTexture, Mathf.RoundToInt(lTexture.width * lScale), Mathf.RoundToInt(lTexture.height * lScale));
            UnityEngine.Object.Destroy(lSource);
        }
        Write(lTexture, pPath, pQuality);
        UnityEngine.Object.Destroy(lTexture);
    }

    // Miniature qui couvre pWidth x pHeight en gardant les proportions de l'image.
    public static void GenerateThumbnail(string pPath, string pThumbnailPath, int pWidth, int pHeight, int pQuality)
    {
        Texture2D lTexture = Read(pPath);
        // Takes the larger ratio so both sides cover the target. For example, 4000x3000 to 200x200
        // gives max(0.05, 0.0667), which is 267x200; each side is kept at least 1 px.
        float lScale = Mathf.Max(pWidth / (float)lTexture.width, pHeight / (float)lTexture.height);
        Texture2D lThumbnail = Scale(lTexture, Mathf.Max(1, Mathf.RoundToInt(lTexture.width * lScale)), Mathf.Max(1, Mathf.RoundToInt(lTexture.height * lScale)));
        Write(lThumbnail, pThumbnailPath, pQuality);
        UnityEngine.Object.Destroy(lTexture);
        UnityEngine.Object.Destroy(lThumbnail);
    }

    static Texture2D Read(string pPath)
    {
        Texture2D lTexture = new Texture2D(2, 2);
        // Undecodable data makes LoadImage return false, which becomes an exception here.
        if (!lTexture.LoadImage(File.ReadAllBytes(pPath)))
        {
            throw new InvalidDataException("Image illisible : " + pPath);
        }
        return lTexture;
    }

    static void Write(Texture2D pTexture, string pPath, int pQuality)
    {
        // The extension is compared in lower case. Anything other than .jpg or .jpeg is written as
        // PNG, and pQuality is then unused.
        string lExtension = Path.GetExtension(pPath).ToLower();
        File.WriteAllBytes(pPath, lExtension == ".jpg" || lExtension == ".jpeg" ? pTexture.EncodeToJPG(pQuality) : pTexture.EncodeToPNG());
    }

    // Rééchantillonnage bilinéaire
    static Texture2D Scale(Texture2D pSource, int pWidth, int pHeight)
    {
        Color[] lSource = pSource.GetPixels();
        Color[] lPixels = new Color[pWidth * pHeight];
        for (int y = 0; y < pHeight; y++)
        {
            // Maps each output pixel centre back into the source, clamped to the edges. For
            // example, shrinking 4 rows to 2 puts output row 0 at 0.5, halfway between source rows
            // 0 and 1.
            float lY = Mathf.Clamp((y + 0.5f) * pSource.height / pHeight - 0.5f, 0, pSource.height - 1);
            int lY0 = (int)lY, lY1 = Math.Min(lY0 + 1, pSource.height - 1);
            for (int x = 0; x < pWidth; x++)
            {
                float lX = Mathf.Clamp((x + 0.5f) * pSource.width / pWidth - 0.5f, 0, pSource.width - 1);
                int lX0 = (int)lX, lX1 = Math.Min(lX0 + 1, pSource.width - 1);
                // GetPixels is row-major, so pixel (x, y) is at y*width+x.
                Color lBottom = Color.Lerp(lSource[lY0 * pSource.width + lX0], lSource[lY0 * pSource.width + lX1], lX - lX0);
                Color lTop = Color.Lerp(lSource[lY1 * pSource.width + lX0], lSource[lY1 * pSource.width + lX1], lX - lX0);
                lPixels[y * pWidth + x] = Color.Lerp(lBottom, lTop, lY - lY0);
            }
        }
        Texture2D lResult = new Texture2D(pWidth, pHeight);
        lResult.SetPixels(lPixels);
        lResult.Apply();
        return lResult;
    }
    #endregion
}
