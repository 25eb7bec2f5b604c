// Stand-in for PdfSharp.Xps (the package is not served). It does not translate XPS into PDF
// drawing operations: each fixed page is rendered by WPF into a picture, and PDFsharp writes one
// PDF page of the same size per fixed page, with that picture on it.
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfSharp.Xps.XpsModel
{
    public class XpsDocument
    {
        private Package package;
        private Uri uri;
        private System.Windows.Xps.Packaging.XpsDocument document;

        internal FixedDocumentSequence Sequence { get; private set; }

        public static XpsDocument Open(Stream stream)
        {
            stream.Position = 0;
            var xps = new XpsDocument { package = Package.Open(stream, FileMode.Open, FileAccess.Read), uri = new Uri("pack://" + Guid.NewGuid().ToString("N") + ".xps") };
            PackageStore.AddPackage(xps.uri, xps.package);
            xps.document = new System.Windows.Xps.Packaging.XpsDocument(xps.package, CompressionOption.NotCompressed, xps.uri.AbsoluteUri);
            xps.Sequence = xps.document.GetFixedDocumentSequence();
            return xps;
        }

        public void Close()
        {
            document.Close();
            PackageStore.RemovePackage(uri);
            package.Close();
        }
    }
}

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        /// <summary>
        /// Writes the document's pages to a PDF file. docIndex names one fixed document of the
        /// sequence.
        /// </summary>
        public static void Convert(XpsModel.XpsDocument xpsDocument, string pdfFileName, int docIndex)
        {
            DocumentPaginator paginator = xpsDocument.Sequence.References[docIndex].GetDocument(false).DocumentPaginator;
            using (var pdf = new PdfDocument())
            {
                for (int i = 0; i < paginator.PageCount; i++)
                {
                    DocumentPage page = paginator.GetPage(i);
                    // Rendered at twice the 96 dpi of the page's units.
                    var bitmap = new RenderTargetBitmap((int)Math.Ceiling(page.Size.Width * 2), (int)Math.Ceiling(page.Size.Height * 2), 192, 192, PixelFormats.Pbgra32);
                    if (page.Visual is UIElement element)
                    {
                        element.Measure(page.Size);
                        element.Arrange(new Rect(page.Size));
                        element.UpdateLayout();
                    }
                    bitmap.Render(page.Visual);
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    var png = new MemoryStream();
                    encoder.Save(png);
                    png.Position = 0;

                    PdfPage pdfPage = pdf.AddPage();
                    pdfPage.Width = XUnit.FromPoint(page.Size.Width * 72 / 96);
                    pdfPage.Height = XUnit.FromPoint(page.Size.Height * 72 / 96);
                    using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                    using (XImage image = XImage.FromStream(png))
                        graphics.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
                }
                pdf.Save(pdfFileName);
            }
        }
    }
}
