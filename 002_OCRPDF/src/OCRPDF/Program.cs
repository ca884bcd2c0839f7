/*
 * Turns a PDF into one with OCR text, with Tesseract as the OCR engine. Main first applies the
 * Aspose.Pdf license from the stream held by LicenseHelper.License, then Run reads an input path,
 * an output path and a mode from the arguments. In mode "0" the PDF is always converted. In mode
 * "1" it is converted only when text extraction yields under 5 bytes. Conversion hands
 * CallBackGetHocr to Document.Convert, which turns each image it receives into hOCR markup by
 * running tesseract.exe on temporary files.
 */
using System;

namespace OCRPDF
{
    using System;
	using System.IO;
	using Aspose.Pdf;
	using Aspose.Pdf.Facades;
    using System.Diagnostics;

    using System.Drawing;
    using System.Drawing.Imaging;


    using LicenseHelper;


    public class Program
    {
        /// <summary>
        /// Scans the list returned by ImageCodecInfo.GetImageDecoders for a codec whose FormatID
        /// equals format.Guid, and returns null when none matches.
        /// </summary>
        static public ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the image to a temporary JPEG, runs tesseract on it, and returns the hOCR text
        /// that tesseract produced.
        /// </summary>
        static public string CallBackGetHocr(System.Drawing.Image img)
        {
            string tempPath = Path.GetTempPath();

            // Each name takes its own day-to-millisecond timestamp from a separate DateTime.Now
            // call, so the two stamps can differ. fileName is only a base name, and tesseract's
            // output is read back from it with ".html" appended.
            string imageFileName = tempPath + "test" + DateTime.Now.ToString("ddHHmmssfff") + ".jpg";
            string fileName =
                tempPath + "test" + DateTime.Now.ToString("ddHHmmssfff");

            System.Drawing.Imaging.ImageCodecInfo jpgEncoder = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
            System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
            System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

            // Quality 100 is the top of the 0–100 JPEG quality scale, so compression loses as
            // little detail as possible before OCR.
            System.Drawing.Imaging.EncoderParameter myEncoderParameter = new System.Drawing.Imaging.EncoderParameter(myEncoder, 100L);
            myEncoderParameters.Param[0] = myEncoderParameter;

            img.Save(imageFileName, jpgEncoder, myEncoderParameters);

            // The path is relative, so the Tesseract-OCR folder has to be reachable from the
            // working directory.
            ProcessStartInfo info = new ProcessStartInfo(@"Tesseract-OCR\tesseract.exe");
            info.WindowStyle = ProcessWindowStyle.Hidden;
            // The paths are quoted so that spaces in the temp directory do not split the
            // arguments.
            info.Arguments = "\"" + imageFileName + "\" \"" + fileName + "\" hocr";
            Console.WriteLine("args: " + info.Arguments);
            Process p = new Process();
            p.StartInfo = info;
            p.Start();

            // Waiting is needed because the .html output must be complete before it is read. If
            // that file was never written, the StreamReader throws, and the exception reaches
            // Run's catch.
            p.WaitForExit();

            StreamReader rdr = new StreamReader(fileName + ".html");
            string hocr = rdr.ReadToEnd();
            rdr.Close();

            if (File.Exists(imageFileName))
                File.Delete(imageFileName);
            if (File.Exists(fileName + ".html"))
                File.Delete(fileName + ".html");

            return hocr;
        }


        /// <summary>
        /// A license failure is printed and returns 0, the same code Run returns when no mode
        /// matched.
        /// </summary>
        public static int Main(string[] args)
        {
			try
			{
				Aspose.Pdf.License asposeLicense = new Aspose.Pdf.License();
                asposeLicense.SetLicense(LicenseHelper.License.LStream2);
			}catch (Exception exp)
			{
				string error = exp.Message;
				Console.WriteLine("error: " + error + "\n");
				
				return 0;

			}

			return Run(args);
        }

        /// <summary>
        /// The arguments are positional: input PDF, output PDF, then mode. Missing ones stay empty,
        /// so no branch runs and the method returns 0.
        /// </summary>
        public static int Run(string[] args)
        {
			int ret = 0;
            Console.WriteLine("OCRPDF v1.00 -= Northwind Labs =-\r\n");

            string inputFile = "";
            string outputFile = "";
            string type = "";
            if (args.Length > 0)
            {
                inputFile = args[0];
            }

            if (args.Length > 1)
            {
                outputFile = args[1];
            }

            if (args.Length > 2)
            {
                type = args[2];
            }

            Console.WriteLine("type: '" + type + "'");

            // Quotes are stripped in case a caller passes paths with their quotes still attached.
            inputFile = inputFile.Replace("\"", "");
            outputFile = outputFile.Replace("\"", "");

            if (inputFile != "" && outputFile != "" && type == "0" )
            {
                Console.WriteLine("OCR");
                ret = 1;

                try
                {
					Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document(inputFile);

                    pdfDocument.Convert(CallBackGetHocr);



                    //Save PDF Document
                    pdfDocument.Save(outputFile);
                }
                catch (Exception e1)
                {
                    string error = e1.Message;
                    Console.WriteLine("error: " + error + "\n");
                    // -1 tells the caller the conversion threw, while 1 means it finished.
                    ret = -1;
                }

                if (ret == 1)
                {
                    Console.WriteLine("Ok\n");
                }
            }

            if (inputFile != "" && outputFile != "" && type == "1" )
            {
                Console.WriteLine("OCR");
                ret = 1;

                try
                {
                    System.IO.MemoryStream textStream = new System.IO.MemoryStream();

                    PdfExtractor extractor = new PdfExtractor();
                    extractor.BindPdf(inputFile);
                    extractor.ExtractText();
                    extractor.GetText(textStream);

                    // Text of 5 bytes or more means OCR is skipped. For example, 120 bytes prints
                    // the length, writes no output file, and still reports "Ok" with 1. With 3
                    // bytes, the PDF is OCR'd.
                    if (textStream.Length >= 5)
                    {
                        Console.WriteLine("contains text already!\nLength: " + textStream.Length);

                    }
                    else
                    {

                        Console.WriteLine("OCR stage 2\n");
                        Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document(inputFile);
                        Console.WriteLine("OCR stage 2..\n");
                        pdfDocument.Convert(CallBackGetHocr);
                        //Save PDF Document
                        pdfDocument.Save(outputFile);
                    }
                }
                catch (Exception e1)
                {
                    string error = e1.Message;
                    Console.WriteLine("error: " + error + "\n");
                    ret = -1;
                }

                if (ret == 1)
                {
                    Console.WriteLine("Ok\n");
                }
            }

            return ret;
        }
    }
}
