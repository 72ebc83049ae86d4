// Stands in for the PdfiumViewer library: P/Invoke into pdfium (libpdfium.so from bblanchon.PDFium.Linux).
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace PdfiumViewer
{
    internal static class NativeMethods
    {
        private const string Lib = "libpdfium.so";

        public const int FPDF_ANNOT = 0x01;
        public const int FPDF_PRINTING = 0x800;
        public const int FPDF_MATCHCASE = 0x01;
        public const int FPDF_MATCHWHOLEWORD = 0x02;

        // pdfium is not thread safe: every call goes under this lock.
        public static readonly object Sync = new object();

        private static bool _initialized;

        // Must run before any method calling into pdfium is compiled: Mono binds a DllImport when it compiles the caller.
        public static void EnsureInitialized()
        {
            lock (Sync)
            {
                if (_initialized)
                    return;
                LoadLibrary();
                InitLibrary();
                _initialized = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitLibrary()
        {
            FPDF_InitLibrary();
        }

        // Loads the libpdfium.so the package copied next to this assembly (x64/, arm64/, ...) for the process
        // architecture, so the DllImport of "libpdfium.so" then binds to it by its soname.
        private static void LoadLibrary()
        {
            string arch = RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
            dlopen(Path.Combine(Path.GetDirectoryName(typeof(NativeMethods).Assembly.Location), arch, "libpdfium.so"), 0x102);
        }

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        public static byte[] Utf8Z(string s)
        {
            return Encoding.UTF8.GetBytes((s ?? string.Empty) + "\0");
        }

        public static byte[] Utf16Z(string s)
        {
            return Encoding.Unicode.GetBytes((s ?? string.Empty) + "\0");
        }

        // Reads a UTF-16LE string through a pdfium "call with null for the length, then fill" function.
        public static string ReadUtf16(Func<byte[], UIntPtr, UIntPtr> call)
        {
            int length = (int)call(null, UIntPtr.Zero);
            if (length <= 2)
                return string.Empty;
            var buffer = new byte[length];
            call(buffer, (UIntPtr)length);
            return Encoding.Unicode.GetString(buffer, 0, length - 2);
        }

        [DllImport(Lib)] public static extern void FPDF_InitLibrary();
        [DllImport(Lib)] public static extern UIntPtr FPDF_GetLastError();
        [DllImport(Lib)] public static extern IntPtr FPDF_LoadMemDocument64(IntPtr data, UIntPtr size, byte[] password);
        [DllImport(Lib)] public static extern void FPDF_CloseDocument(IntPtr document);
        [DllImport(Lib)] public static extern int FPDF_GetPageCount(IntPtr document);
        [DllImport(Lib)] public static extern int FPDF_GetPageSizeByIndex(IntPtr document, int index, out double width, out double height);
        [DllImport(Lib)] public static extern IntPtr FPDF_LoadPage(IntPtr document, int index);
        [DllImport(Lib)] public static extern void FPDF_ClosePage(IntPtr page);
        [DllImport(Lib)] public static extern void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate, int flags);
        [DllImport(Lib)] public static extern int FPDF_DeviceToPage(IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate, int deviceX, int deviceY, out double pageX, out double pageY);
        [DllImport(Lib)] public static extern int FPDF_PageToDevice(IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate, double pageX, double pageY, out int deviceX, out int deviceY);
        [DllImport(Lib)] public static extern IntPtr FPDFBitmap_CreateEx(int width, int height, int format, IntPtr firstScan, int stride);
        [DllImport(Lib)] public static extern int FPDFBitmap_FillRect(IntPtr bitmap, int left, int top, int width, int height, UIntPtr color);
        [DllImport(Lib)] public static extern void FPDFBitmap_Destroy(IntPtr bitmap);
        [DllImport(Lib)] public static extern UIntPtr FPDF_GetMetaText(IntPtr document, byte[] tag, byte[] buffer, UIntPtr length);
        [DllImport(Lib)] public static extern IntPtr FPDFBookmark_GetFirstChild(IntPtr document, IntPtr bookmark);
        [DllImport(Lib)] public static extern IntPtr FPDFBookmark_GetNextSibling(IntPtr document, IntPtr bookmark);
        [DllImport(Lib)] public static extern UIntPtr FPDFBookmark_GetTitle(IntPtr bookmark, byte[] buffer, UIntPtr length);
        [DllImport(Lib)] public static extern IntPtr FPDFBookmark_GetDest(IntPtr document, IntPtr bookmark);
        [DllImport(Lib)] public static extern IntPtr FPDFBookmark_GetAction(IntPtr bookmark);
        [DllImport(Lib)] public static extern IntPtr FPDFAction_GetDest(IntPtr document, IntPtr action);
        [DllImport(Lib)] public static extern UIntPtr FPDFAction_GetURIPath(IntPtr document, IntPtr action, byte[] buffer, UIntPtr length);
        [DllImport(Lib)] public static extern int FPDFDest_GetDestPageIndex(IntPtr document, IntPtr dest);
        [DllImport(Lib)] public static extern IntPtr FPDFLink_GetLinkAtPoint(IntPtr page, double x, double y);
        [DllImport(Lib)] public static extern IntPtr FPDFLink_GetDest(IntPtr document, IntPtr link);
        [DllImport(Lib)] public static extern IntPtr FPDFLink_GetAction(IntPtr link);
        [DllImport(Lib)] public static extern IntPtr FPDFText_LoadPage(IntPtr page);
        [DllImport(Lib)] public static extern void FPDFText_ClosePage(IntPtr textPage);
        [DllImport(Lib)] public static extern int FPDFText_CountRects(IntPtr textPage, int start, int count);
        [DllImport(Lib)] public static extern int FPDFText_GetRect(IntPtr textPage, int index, out double left, out double top, out double right, out double bottom);
        [DllImport(Lib)] public static extern IntPtr FPDFText_FindStart(IntPtr textPage, byte[] findWhat, UIntPtr flags, int startIndex);
        [DllImport(Lib)] public static extern int FPDFText_FindNext(IntPtr handle);
        [DllImport(Lib)] public static extern int FPDFText_GetSchResultIndex(IntPtr handle);
        [DllImport(Lib)] public static extern int FPDFText_GetSchCount(IntPtr handle);
        [DllImport(Lib)] public static extern void FPDFText_FindClose(IntPtr handle);
    }
}
