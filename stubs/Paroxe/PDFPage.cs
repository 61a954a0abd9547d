// Stand-in for Paroxe PDF Renderer's PDFPage (Paroxe.PdfRenderer): a page of a PDFDocument and its size in points.
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    public class PDFPage
    {
        readonly Vector2 mSize;

        internal PDFPage(int pageIndex, string name, float width, float height)
        {
            PageIndex = pageIndex;
            Name = name;
            mSize = new Vector2(width, height);
        }

        internal int PageIndex { get; private set; }

        internal string Name { get; private set; }

        public Vector2 GetPageSize(float scale = 1.0f)
        {
            return mSize * scale;
        }
    }
}
