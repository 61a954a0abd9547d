// Stand-in for Paroxe PDF Renderer's PDFRenderer (Paroxe.PdfRenderer): renders a page as a blank white texture of the
// asked size, named after the document and the page; draws no content.
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    public class PDFRenderer : System.IDisposable
    {
        // Nothing native is held: there is nothing to free.
        public void Dispose()
        {
        }

        public Texture2D RenderPageToTexture(PDFPage page, int width, int height)
        {
            Texture2D lTexture = new Texture2D(width, height);
            Color32[] lPixels = new Color32[width * height];
            System.Array.Fill(lPixels, new Color32(255, 255, 255, 255));
            lTexture.SetPixels32(lPixels);
            lTexture.Apply();
            lTexture.name = page.Name + "_" + (page.PageIndex + 1);
            return lTexture;
        }
    }
}
