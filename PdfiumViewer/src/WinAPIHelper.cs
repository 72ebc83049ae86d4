using System;
using System.Windows.Forms;

namespace PdfiumViewer
{
    public static class WinAPIHelper
    {
        /// <summary>
        /// The window that owns a dialog: the active form's handle, or IntPtr.Zero when none (no user32 under Mono).
        /// </summary>
        public static IntPtr GetForegroundWindow()
        {
            Form form = Form.ActiveForm;
            return form != null ? form.Handle : IntPtr.Zero;
        }
    }
}
