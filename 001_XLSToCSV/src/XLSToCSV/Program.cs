/*
 * Converts the spreadsheet named by the first argument into a pipe-separated CSV file at the
 * second argument's path, using Aspose.Cells. Main first applies the license from
 * LicenseHelper.License's stream and calls Run only if that succeeds. Run's result is the exit
 * code: 0 for missing or empty arguments, 1 on success, negative on a conversion error.
 */
using System;
using Aspose.Cells;
using LicenseHelper;


namespace XLSToCSV
{
    public class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                Aspose.Cells.License license = new Aspose.Cells.License();
                license.SetLicense(LicenseHelper.License.LStream2);
            }
            catch (Exception e)
            {
                String msg = e.Message;
                Console.WriteLine("error: " + msg + "\n");
                // A license failure is printed and returns 0 without attempting any conversion.
                return 0;
            }

            return Run(args);
        }

        public static int Run(string[] args)
        {
            int result = 0;

            Console.WriteLine("XLSToCSV v1.01 -= Northwind Labs =-\r\n");

            String xlsin = "";
            String csvout = "";

            int len = args.Length;

            if (len < 2) return result;

            xlsin = args[0];
            csvout = args[1];

            // Stripping quote characters means an argument made only of quotes becomes empty and
            // skips conversion.
            xlsin = xlsin.Replace("\"", "");
            csvout = csvout.Replace("\"", "");

            if (xlsin != "" && csvout != "")
            {
                result = 1;

                try
                {
                    Workbook wb = new Workbook(xlsin);
                    Worksheet ws = wb.Worksheets[0];
                    TxtSaveOptions options = new TxtSaveOptions(SaveFormat.CSV);
                    options.Separator = '|';
                    wb.Save(csvout, options);
                }
                catch (Exception e)
                {
                    String msg = e.Message;
                    Console.WriteLine("error: " + msg + "\n");

                    result = -1;

                    System.ComponentModel.Win32Exception win32Exception = e as System.ComponentModel.Win32Exception;

                    if (win32Exception == null)
                    {
                        win32Exception = e.InnerException as System.ComponentModel.Win32Exception;
                    }

                    if (win32Exception != null)
                    {
                        int ecode = win32Exception.ErrorCode;
                        Console.WriteLine("error code: " + ecode + "\n");
                        // The Win32 code is folded into the result, so error code 5 gives -1 + -5
                        // = -6.
                        result = -1 + -ecode;
                    }
                }

                if (result == 1) Console.WriteLine("Ok\n");
            }
            return result;
        }
    }
}
