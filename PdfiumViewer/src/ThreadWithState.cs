using System;
using AYYESignSDK;
using iTextSharp.Prinera.Common;

namespace PdfiumViewer
{
    public delegate void RefreshCallback(VerifyPDFResult result);

    /// <summary>
    /// Verifies a PDF on its own thread and hands the result (never null) to the callback.
    /// </summary>
    public class ThreadWithState
    {
        private readonly MemoryTributary _pdf;
        private readonly RefreshCallback _callback;

        public ThreadWithState(MemoryTributary pdf, RefreshCallback callback)
        {
            _pdf = pdf;
            _callback = callback;
        }

        public void ThreadProc()
        {
            VerifyPDFResult result = null;
            try
            {
                result = new AYYESignSDKAPI().VerifyPDF(_pdf);
            }
            catch (Exception)
            {
            }
            finally
            {
                _pdf.Dispose();
            }
            _callback(result ?? new VerifyPDFResult());
        }
    }
}
