// Stands in for the PdfiumViewer library: a PDF document opened by pdfium, with its pages, bookmarks, information and text search.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace PdfiumViewer
{
    public interface IPdfDocument : IDisposable
    {
        int PageCount { get; }

        /// <summary>Page sizes in PDF points, as displayed (the page's own /Rotate applied).</summary>
        IList<SizeF> PageSizes { get; }

        PdfBookmarkCollection Bookmarks { get; }

        PrintDocument CreatePrintDocument(PdfPrintMode printMode);

        PdfInformation GetInformation();

        /// <summary>Renders a page laid out at pageBounds (pixels, relative to the bitmap) into a white bitmap of the given size.</summary>
        Bitmap Render(int page, Rectangle pageBounds, Size size, PdfRotation rotate, bool forPrinting);

        /// <summary>Maps a pixel of a page shown at pageSize to PDF points.</summary>
        PointF PointToPdf(int page, Size pageSize, PdfRotation rotate, Point device);

        /// <summary>Maps PDF points to a pixel of a page shown at pageSize.</summary>
        Point PointFromPdf(int page, Size pageSize, PdfRotation rotate, PointF location);

        PdfMatches Search(string text, bool matchCase, bool wholeWord);

        /// <summary>The link at a point of a page (PDF points), or null.</summary>
        PdfPageLink GetLinkAt(int page, PointF location);
    }

    public enum PdfPrintMode
    {
        CutMargin,
        ShrinkToMargin
    }

    public class PdfDocument : IPdfDocument
    {
        private IntPtr _data;
        private IntPtr _document;
        private readonly Dictionary<int, IntPtr> _pages = new Dictionary<int, IntPtr>();
        private PdfBookmarkCollection _bookmarks;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PdfDocument(byte[] bytes, string password)
        {
            lock (NativeMethods.Sync)
            {
                _data = Marshal.AllocHGlobal(Math.Max(1, bytes.Length));
                Marshal.Copy(bytes, 0, _data, bytes.Length);
                _document = NativeMethods.FPDF_LoadMemDocument64(_data, (UIntPtr)bytes.Length, password == null ? null : NativeMethods.Utf8Z(password));
                if (_document == IntPtr.Zero)
                {
                    uint error = (uint)NativeMethods.FPDF_GetLastError();
                    Marshal.FreeHGlobal(_data);
                    _data = IntPtr.Zero;
                    throw new IOException(error == 4 ? "The PDF document needs a password." : "The PDF document could not be opened (pdfium error " + error + ").");
                }
                PageCount = NativeMethods.FPDF_GetPageCount(_document);
                var sizes = new List<SizeF>();
                for (int i = 0; i < PageCount; i++)
                {
                    NativeMethods.FPDF_GetPageSizeByIndex(_document, i, out double width, out double height);
                    sizes.Add(new SizeF((float)width, (float)height));
                }
                PageSizes = sizes.AsReadOnly();
            }
        }

        public static PdfDocument Load(string path)
        {
            return Load(path, null);
        }

        public static PdfDocument Load(string path, string password)
        {
            NativeMethods.EnsureInitialized();
            return new PdfDocument(File.ReadAllBytes(path), password);
        }

        public int PageCount { get; }

        public IList<SizeF> PageSizes { get; }

        public PdfBookmarkCollection Bookmarks
        {
            get
            {
                lock (NativeMethods.Sync)
                {
                    if (_bookmarks == null && _document != IntPtr.Zero)
                        _bookmarks = LoadBookmarks(IntPtr.Zero, new HashSet<IntPtr>());
                    return _bookmarks ?? new PdfBookmarkCollection();
                }
            }
        }

        public PrintDocument CreatePrintDocument(PdfPrintMode printMode)
        {
            return new PdfPrintDocument(this, printMode);
        }

        public PdfInformation GetInformation()
        {
            lock (NativeMethods.Sync)
            {
                if (_document == IntPtr.Zero)
                    return null;
                return new PdfInformation
                {
                    Author = GetMetaText("Author"),
                    Creator = GetMetaText("Creator"),
                    Keywords = GetMetaText("Keywords"),
                    Producer = GetMetaText("Producer"),
                    Subject = GetMetaText("Subject"),
                    Title = GetMetaText("Title"),
                    CreationDate = ParseDate(GetMetaText("CreationDate")),
                    ModificationDate = ParseDate(GetMetaText("ModDate"))
                };
            }
        }

        public Bitmap Render(int page, Rectangle pageBounds, Size size, PdfRotation rotate, bool forPrinting)
        {
            var bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppArgb);
            lock (NativeMethods.Sync)
            {
                BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                try
                {
                    IntPtr native = NativeMethods.FPDFBitmap_CreateEx(bitmap.Width, bitmap.Height, 4, data.Scan0, data.Stride);
                    NativeMethods.FPDFBitmap_FillRect(native, 0, 0, bitmap.Width, bitmap.Height, (UIntPtr)0xFFFFFFFFu);
                    IntPtr handle = GetPage(page);
                    if (handle != IntPtr.Zero)
                    {
                        int flags = NativeMethods.FPDF_ANNOT | (forPrinting ? NativeMethods.FPDF_PRINTING : 0);
                        NativeMethods.FPDF_RenderPageBitmap(native, handle, pageBounds.X, pageBounds.Y, pageBounds.Width, pageBounds.Height, (int)rotate, flags);
                    }
                    NativeMethods.FPDFBitmap_Destroy(native);
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
            }
            return bitmap;
        }

        public PointF PointToPdf(int page, Size pageSize, PdfRotation rotate, Point device)
        {
            lock (NativeMethods.Sync)
            {
                IntPtr handle = GetPage(page);
                if (handle == IntPtr.Zero)
                    return PointF.Empty;
                NativeMethods.FPDF_DeviceToPage(handle, 0, 0, pageSize.Width, pageSize.Height, (int)rotate, device.X, device.Y, out double x, out double y);
                return new PointF((float)x, (float)y);
            }
        }

        public Point PointFromPdf(int page, Size pageSize, PdfRotation rotate, PointF location)
        {
            lock (NativeMethods.Sync)
            {
                IntPtr handle = GetPage(page);
                if (handle == IntPtr.Zero)
                    return Point.Empty;
                NativeMethods.FPDF_PageToDevice(handle, 0, 0, pageSize.Width, pageSize.Height, (int)rotate, location.X, location.Y, out int x, out int y);
                return new Point(x, y);
            }
        }

        public PdfMatches Search(string text, bool matchCase, bool wholeWord)
        {
            var matches = new List<PdfMatch>();
            int flags = (matchCase ? NativeMethods.FPDF_MATCHCASE : 0) | (wholeWord ? NativeMethods.FPDF_MATCHWHOLEWORD : 0);
            lock (NativeMethods.Sync)
            {
                for (int page = 0; page < PageCount && !string.IsNullOrEmpty(text); page++)
                {
                    IntPtr handle = GetPage(page);
                    IntPtr textPage = handle == IntPtr.Zero ? IntPtr.Zero : NativeMethods.FPDFText_LoadPage(handle);
                    if (textPage == IntPtr.Zero)
                        continue;
                    IntPtr search = NativeMethods.FPDFText_FindStart(textPage, NativeMethods.Utf16Z(text), (UIntPtr)flags, 0);
                    while (search != IntPtr.Zero && NativeMethods.FPDFText_FindNext(search) != 0)
                    {
                        int start = NativeMethods.FPDFText_GetSchResultIndex(search);
                        int count = NativeMethods.FPDFText_GetSchCount(search);
                        var bounds = new List<PdfRectangle>();
                        int rects = NativeMethods.FPDFText_CountRects(textPage, start, count);
                        for (int i = 0; i < rects; i++)
                        {
                            NativeMethods.FPDFText_GetRect(textPage, i, out double left, out double top, out double right, out double bottom);
                            bounds.Add(new PdfRectangle(page, new RectangleF((float)left, (float)bottom, (float)(right - left), (float)(top - bottom))));
                        }
                        matches.Add(new PdfMatch(page, bounds.AsReadOnly()));
                    }
                    if (search != IntPtr.Zero)
                        NativeMethods.FPDFText_FindClose(search);
                    NativeMethods.FPDFText_ClosePage(textPage);
                }
            }
            return new PdfMatches(matches);
        }

        public PdfPageLink GetLinkAt(int page, PointF location)
        {
            lock (NativeMethods.Sync)
            {
                IntPtr handle = GetPage(page);
                IntPtr link = handle == IntPtr.Zero ? IntPtr.Zero : NativeMethods.FPDFLink_GetLinkAtPoint(handle, location.X, location.Y);
                if (link == IntPtr.Zero)
                    return null;
                IntPtr action = NativeMethods.FPDFLink_GetAction(link);
                IntPtr dest = NativeMethods.FPDFLink_GetDest(_document, link);
                if (dest == IntPtr.Zero && action != IntPtr.Zero)
                    dest = NativeMethods.FPDFAction_GetDest(_document, action);
                string uri = null;
                int length = action == IntPtr.Zero ? 0 : (int)NativeMethods.FPDFAction_GetURIPath(_document, action, null, UIntPtr.Zero);
                if (length > 1)
                {
                    var buffer = new byte[length];
                    NativeMethods.FPDFAction_GetURIPath(_document, action, buffer, (UIntPtr)length);
                    uri = Encoding.UTF8.GetString(buffer, 0, length - 1);
                }
                int? target = dest == IntPtr.Zero ? (int?)null : NativeMethods.FPDFDest_GetDestPageIndex(_document, dest);
                return new PdfPageLink(target, uri);
            }
        }

        public void Dispose()
        {
            lock (NativeMethods.Sync)
            {
                foreach (IntPtr page in _pages.Values)
                    NativeMethods.FPDF_ClosePage(page);
                _pages.Clear();
                if (_document != IntPtr.Zero)
                    NativeMethods.FPDF_CloseDocument(_document);
                if (_data != IntPtr.Zero)
                    Marshal.FreeHGlobal(_data);
                _document = IntPtr.Zero;
                _data = IntPtr.Zero;
            }
        }

        // Called under the lock; IntPtr.Zero once disposed or for a page that does not load.
        private IntPtr GetPage(int page)
        {
            if (_document == IntPtr.Zero || page < 0 || page >= PageCount)
                return IntPtr.Zero;
            if (!_pages.TryGetValue(page, out IntPtr handle))
            {
                handle = NativeMethods.FPDF_LoadPage(_document, page);
                if (handle != IntPtr.Zero)
                    _pages[page] = handle;
            }
            return handle;
        }

        private PdfBookmarkCollection LoadBookmarks(IntPtr parent, HashSet<IntPtr> seen)
        {
            var result = new PdfBookmarkCollection();
            IntPtr bookmark = NativeMethods.FPDFBookmark_GetFirstChild(_document, parent);
            while (bookmark != IntPtr.Zero && seen.Add(bookmark))
            {
                IntPtr current = bookmark;
                IntPtr dest = NativeMethods.FPDFBookmark_GetDest(_document, current);
                IntPtr action = NativeMethods.FPDFBookmark_GetAction(current);
                if (dest == IntPtr.Zero && action != IntPtr.Zero)
                    dest = NativeMethods.FPDFAction_GetDest(_document, action);
                result.Add(new PdfBookmark
                {
                    Title = NativeMethods.ReadUtf16((buffer, length) => NativeMethods.FPDFBookmark_GetTitle(current, buffer, length)),
                    PageIndex = dest == IntPtr.Zero ? -1 : NativeMethods.FPDFDest_GetDestPageIndex(_document, dest),
                    Children = LoadBookmarks(current, seen)
                });
                bookmark = NativeMethods.FPDFBookmark_GetNextSibling(_document, current);
            }
            return result;
        }

        private string GetMetaText(string tag)
        {
            byte[] name = NativeMethods.Utf8Z(tag);
            return NativeMethods.ReadUtf16((buffer, length) => NativeMethods.FPDF_GetMetaText(_document, name, buffer, length));
        }

        // PDF date string: D:YYYYMMDDHHmmSSOHH'mm' where everything after the year is optional.
        private static DateTime? ParseDate(string value)
        {
            Match m = Regex.Match(value ?? string.Empty, @"^(?:D:)?(\d{4})(\d{2})?(\d{2})?(\d{2})?(\d{2})?(\d{2})?\s*(?:([Zz+\-])(\d{2})?'?(\d{2})?)?");
            if (!m.Success)
                return null;
            Func<int, int, int> part = (i, fallback) => m.Groups[i].Success ? int.Parse(m.Groups[i].Value) : fallback;
            try
            {
                var local = new DateTime(part(1, 0), part(2, 1), part(3, 1), part(4, 0), part(5, 0), part(6, 0));
                if (!m.Groups[7].Success)
                    return local;
                var offset = new TimeSpan(part(8, 0), part(9, 0), 0);
                return new DateTimeOffset(local, m.Groups[7].Value == "-" ? offset.Negate() : offset).LocalDateTime;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }

    public class PdfBookmark
    {
        public string Title { get; set; }

        /// <summary>0-based page the bookmark goes to, -1 when it has none.</summary>
        public int PageIndex { get; set; }

        public PdfBookmarkCollection Children { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }

    public class PdfBookmarkCollection : Collection<PdfBookmark>
    {
    }

    public class PdfInformation
    {
        public string Author { get; set; }
        public string Creator { get; set; }
        public string Keywords { get; set; }
        public string Producer { get; set; }
        public string Subject { get; set; }
        public string Title { get; set; }
        public DateTime? CreationDate { get; set; }
        public DateTime? ModificationDate { get; set; }
    }

    /// <summary>Prints one PDF page per printed page, fitted to the paper (CutMargin) or to the margins (ShrinkToMargin).</summary>
    internal class PdfPrintDocument : PrintDocument
    {
        private const float PixelsPerHundredthInch = 2f; // renders at 200 dpi

        private readonly IPdfDocument _document;
        private readonly PdfPrintMode _mode;
        private int _page;
        private int _lastPage;

        public PdfPrintDocument(IPdfDocument document, PdfPrintMode mode)
        {
            _document = document;
            _mode = mode;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            bool some = PrinterSettings.PrintRange == PrintRange.SomePages;
            _page = some ? Math.Max(0, PrinterSettings.FromPage - 1) : 0;
            _lastPage = some ? Math.Min(_document.PageCount, PrinterSettings.ToPage) - 1 : _document.PageCount - 1;
            base.OnBeginPrint(e);
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            if (_page <= _lastPage)
                e.PageSettings.Landscape = _document.PageSizes[_page].Width > _document.PageSizes[_page].Height;
            base.OnQueryPageSettings(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            if (_page <= _lastPage)
            {
                SizeF size = _document.PageSizes[_page];
                RectangleF area = _mode == PdfPrintMode.CutMargin ? e.PageBounds : e.MarginBounds;
                if (_mode == PdfPrintMode.CutMargin && !PrintController.IsPreview)
                    area.Offset(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
                float scale = Math.Min(area.Width / size.Width, area.Height / size.Height);
                var target = new RectangleF(area.X + (area.Width - size.Width * scale) / 2, area.Y + (area.Height - size.Height * scale) / 2, size.Width * scale, size.Height * scale);
                var pixels = new Size((int)(target.Width * PixelsPerHundredthInch), (int)(target.Height * PixelsPerHundredthInch));
                using (Bitmap bitmap = _document.Render(_page, new Rectangle(Point.Empty, pixels), pixels, PdfRotation.Rotate0, true))
                    e.Graphics.DrawImage(bitmap, target);
                _page++;
            }
            e.HasMorePages = _page <= _lastPage;
            base.OnPrintPage(e);
        }
    }
}
