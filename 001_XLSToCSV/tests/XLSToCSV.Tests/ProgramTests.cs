/*
 * Runs XLSToCSV in-process against orders.xls and checks its return codes. It expects 1 with a
 * pipe-separated CSV, -1 with no file when the input is missing, and 0 when the output name is
 * empty.
 */
using System.IO;
using Xunit;

namespace XLSToCSV.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random temp path.
        /// </summary>
        private readonly string csv = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");

        [Fact]
        public void SavesTheFirstWorksheetAsPipeSeparatedCsv()
        {
            Assert.Equal(1, Program.Run(new[] { "orders.xls", csv }));

            // Fields holding the separator or a quote are wrapped in quotes, with inner quotes
            // doubled. An empty cell leaves an empty field, the number keeps a point decimal, and
            // every row ends in CRLF.
            Assert.Equal(
                "Id|Item|Qty|Note\r\n" +
                "1|Widget|4|\"a|b\"\r\n" +
                "2|Gadget||plain\r\n" +
                "3|Gizmo|2.5|\"say \"\"hi\"\"\"\r\n",
                File.ReadAllText(csv));
        }

        [Fact]
        public void MissingInputFailsAndWritesNothing()
        {
            Assert.Equal(-1, Program.Run(new[] { "missing.xls", csv }));
            Assert.False(File.Exists(csv));
        }

        [Fact]
        public void EmptyOutputNameDoesNothing()
        {
            Assert.Equal(0, Program.Run(new[] { "orders.xls", "" }));
            // Only the working folder is searched, so this catches a CSV written under an empty or
            // relative name.
            Assert.Empty(Directory.GetFiles(".", "*.csv"));
        }
    }
}
