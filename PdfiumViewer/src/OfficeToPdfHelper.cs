using System;
using System.Diagnostics;
using System.IO;

namespace PdfiumViewer
{
    /// <summary>
    /// Converts Word and Excel files to PDF with LibreOffice (soffice --headless --convert-to pdf).
    /// </summary>
    public class OfficeToPdfHelper
    {
        public OfficeToPdfHelper(string sourceFile)
        {
        }

        public bool WordToPDF(string src, string destPdf)
        {
            return Convert(src, destPdf);
        }

        public bool ExcelToPDF(string src, string destPdf)
        {
            return Convert(src, destPdf);
        }

        private static bool Convert(string src, string destPdf)
        {
            string outDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                Directory.CreateDirectory(outDir);
                // soffice is another process: it gets native paths, not the backslash paths Mono maps for us.
                string source = src.Replace('\\', Path.DirectorySeparatorChar);
                ProcessStartInfo info = new ProcessStartInfo("soffice", "--headless --convert-to pdf --outdir \"" + outDir + "\" \"" + source + "\"");
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                using (Process p = Process.Start(info))
                {
                    if (!p.WaitForExit(120000))
                    {
                        p.Kill();
                        return false;
                    }
                }
                string pdf = Path.Combine(outDir, Path.GetFileNameWithoutExtension(source) + ".pdf");
                if (!File.Exists(pdf))
                {
                    return false;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(destPdf.Replace('\\', '/')));
                File.Copy(pdf, destPdf, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (Directory.Exists(outDir))
                {
                    Directory.Delete(outDir, true);
                }
            }
        }
    }
}
