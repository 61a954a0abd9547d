// Stand-in for Paroxe PDF Renderer's PDFDocument (Paroxe.PdfRenderer): a PDF file's pages, their count and sizes read
// with PdfPig. A file that can't be read gives a document with no page.
using System;
using System.Collections.Generic;

namespace Paroxe.PdfRenderer
{
    public class PDFDocument : IDisposable
    {
        readonly List<PDFPage> mPages = new List<PDFPage>();
        PDFRenderer mRenderer;

        public PDFDocument(string filePath)
        {
            try
            {
                using (UglyToad.PdfPig.PdfDocument lPdf = UglyToad.PdfPig.PdfDocument.Open(filePath))
                {
                    ReadPages(lPdf, System.IO.Path.GetFileNameWithoutExtension(filePath));
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("PDFDocument: " + filePath + " can't be read: " + e.Message);
            }
        }

        public PDFRenderer Renderer
        {
            get { return mRenderer ?? (mRenderer = new PDFRenderer()); }
        }

        // The pages are read at construction: there is no native handle to free.
        public void Dispose()
        {
        }

        public int GetPageCount()
        {
            return mPages.Count;
        }

        public PDFPage GetPage(int index)
        {
            return mPages[index];
        }

        void ReadPages(UglyToad.PdfPig.PdfDocument pPdf, string pName)
        {
            for (int i = 1; i <= pPdf.NumberOfPages; i++)
            {
                UglyToad.PdfPig.Content.Page lPage = pPdf.GetPage(i);
                mPages.Add(new PDFPage(i - 1, pName, (float)lPage.Width, (float)lPage.Height));
            }
        }
    }
}
