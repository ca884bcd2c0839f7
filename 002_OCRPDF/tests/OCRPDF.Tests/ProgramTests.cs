/*
 * Runs OCRPDF in-process on scan.pdf with conversion types 0, 1 and 2, and reads any written PDF
 * back through PdfPig to look for recognised words. The checked return codes are 1 for a handled
 * type, -1 for a missing input, and 0 for any other type, which writes no file.
 */
using System;
using System.IO;
using System.Linq;
using UglyToad.PdfPig;
using Xunit;

namespace OCRPDF.Tests
{
    public class ProgramTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string scan = Path.Combine(Bin, "scan.pdf");
        private readonly string output = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");

        /// <summary>
        /// The working folder is process-wide and is set again before each test; the relative path
        /// climbs from the build output folder to the stubs folder.
        /// </summary>
        public ProgramTests()
        {
            // Tesseract-OCR is looked up from the working folder.
            Directory.SetCurrentDirectory(Path.Combine(Bin, "../../../../../../stubs"));
        }

        private static string Text(string pdf)
        {
            using (PdfDocument document = PdfDocument.Open(pdf))
            {
                // Page texts are joined with a space, so the last word of one page cannot run into
                // the first word of the next.
                return string.Join(" ", document.GetPages().Select(page => page.Text));
            }
        }

        [Fact]
        public void Type0AddsTheRecognisedWordsOfEveryPage()
        {
            Assert.Equal(1, Program.Run(new[] { scan, output, "0" }));

            string text = Text(output);
            Assert.Contains("INVOICE", text);
            Assert.Contains("FULL", text);
        }

        [Fact]
        public void Type1OcrsAScanAndLeavesAPdfWithTextAlone()
        {
            Assert.Equal(1, Program.Run(new[] { scan, output, "1" }));
            Assert.Contains("PAID", Text(output));

            string again = output + ".again.pdf";
            // Type 1 run on its own output, which now holds text, still returns 1 but writes no
            // file.
            Assert.Equal(1, Program.Run(new[] { output, again, "1" }));
            Assert.False(File.Exists(again));
        }

        [Fact]
        public void MissingInputFails()
        {
            Assert.Equal(-1, Program.Run(new[] { "missing.pdf", output, "0" }));
        }

        [Fact]
        public void AnotherTypeDoesNothing()
        {
            Assert.Equal(0, Program.Run(new[] { scan, output, "2" }));
            Assert.False(File.Exists(output));
        }
    }
}
