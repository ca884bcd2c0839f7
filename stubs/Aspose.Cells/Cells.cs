// Stand-in for Aspose.Cells, which needs a paid licence and is not served: only the members
// XLSToCSV calls. Workbooks are read through ExcelDataReader; the licence always refuses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ExcelDataReader;

namespace Aspose.Cells
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            // Every licence is refused here, whereas Aspose.Cells accepts a valid licence stream,
            // so the program always runs unlicensed.
            throw new InvalidOperationException("Aspose.Cells stand-in: no licence can be set.");
        }
    }

    public enum SaveFormat
    {
        CSV
    }

    public class TxtSaveOptions
    {
        public char Separator = ',';

        /// <summary>
        /// The format argument is ignored here; the real class records it as the save format.
        /// </summary>
        public TxtSaveOptions(SaveFormat format)
        {
        }
    }

    public class Worksheet
    {
        public List<object[]> Rows = new List<object[]>();
    }

    public class Workbook
    {
        public List<Worksheet> Worksheets = new List<Worksheet>();

        public Workbook(String fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    Worksheet sheet = new Worksheet();
                    while (reader.Read())
                    {
                        sheet.Rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
                    }
                    Worksheets.Add(sheet);
                } while (reader.NextResult());
            }
        }

        public void Save(String fileName, TxtSaveOptions options)
        {
            String separator = options.Separator.ToString();
            StringBuilder csv = new StringBuilder();
            foreach (object[] row in Worksheets[0].Rows)
            {
                csv.Append(String.Join(separator, row.Select(cell => Field(cell, separator)))).Append("\r\n");
            }
            File.WriteAllText(fileName, csv.ToString());
        }

        private static String Field(object cell, String separator)
        {
            String text = Convert.ToString(cell, CultureInfo.InvariantCulture);
            if (text.Contains(separator) || text.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0)
            {
                return "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            return text;
        }
    }
}
