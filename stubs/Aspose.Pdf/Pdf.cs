// Stand-in for Aspose.PDF, which needs a paid licence and is not served: only the members
// OCRPDF calls, on PdfPig. A page's largest image (the scan) stands in for the rendered page;
// the licence always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Aspose.Pdf
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            // Every licence is refused here, whereas Aspose.PDF accepts a valid one.
            throw new InvalidOperationException("Aspose.Pdf stand-in: no licence can be set.");
        }
    }

    public class Document
    {
        public delegate string CallBackGetHocr(System.Drawing.Image img);

        private static readonly Regex Word = new Regex(
            "class=['\"]ocrx_word['\"][^>]*?title=['\"]bbox (\\d+) (\\d+) (\\d+) (\\d+)[^>]*>(.*?)</span>",
            RegexOptions.Singleline);

        private readonly PdfDocument source;
        private readonly PdfDocumentBuilder builder = new PdfDocumentBuilder();
        private readonly List<PdfPageBuilder> pages = new List<PdfPageBuilder>();

        public Document(string fileName)
        {
            source = PdfDocument.Open(fileName);
            for (int i = 1; i <= source.NumberOfPages; i++)
            {
                pages.Add(builder.AddPage(source, i));
            }
        }

        public void Convert(CallBackGetHocr callback)
        {
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            for (int i = 1; i <= pages.Count; i++)
            {
                IPdfImage scan = source.GetPage(i).GetImages()
                    .OrderByDescending(image => image.WidthInSamples * image.HeightInSamples).FirstOrDefault();
                // A page with no image is skipped and never reaches the callback, whereas
                // Aspose.PDF renders every page for OCR.
                if (scan == null)
                {
                    continue;
                }

                byte[] bytes;
                if (!scan.TryGetPng(out bytes))
                {
                    bytes = scan.RawBytes.ToArray();
                }
                string hocr;
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(bytes)))
                {
                    hocr = callback(image);
                }

                double scaleX = scan.BoundingBox.Width / scan.WidthInSamples;
                double scaleY = scan.BoundingBox.Height / scan.HeightInSamples;
                PdfPageBuilder page = pages[i - 1];
                page.SetTextRenderingMode(TextRenderingMode.Neither);
                foreach (Match word in Word.Matches(hocr))
                {
                    double[] box = Enumerable.Range(1, 4).Select(g => double.Parse(word.Groups[g].Value)).ToArray();
                    string text = WebUtility.HtmlDecode(Regex.Replace(word.Groups[5].Value, "<[^>]*>", ""));
                    page.AddText(text, (box[3] - box[1]) * scaleY,
                        new PdfPoint(scan.BoundingBox.Left + box[0] * scaleX, scan.BoundingBox.Top - box[3] * scaleY), font);
                }
            }
        }

        public void Save(string fileName)
        {
            File.WriteAllBytes(fileName, builder.Build());
        }
    }
}

namespace Aspose.Pdf.Facades
{
    public class PdfExtractor
    {
        private string fileName;
        private string text = "";

        public void BindPdf(string fileName)
        {
            this.fileName = fileName;
        }

        public void ExtractText()
        {
            using (PdfDocument document = PdfDocument.Open(fileName))
            {
                // Only the words come out, joined by single spaces with no line breaks or layout,
                // unlike the real extractor.
                text = string.Join(" ", document.GetPages().SelectMany(page => page.GetWords()).Select(word => word.Text));
            }
        }

        public void GetText(Stream stream)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
