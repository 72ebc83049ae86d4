// Stands in for iTextSharp 5 (iTextSharp.text.pdf): writer, content bytes, templates, graphics state and fonts over iTextSharp.LGPLv2.Core.
extern alias lgpl;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfWriter
    {
        internal readonly L.PdfWriter Core;

        internal PdfWriter(L.PdfWriter core)
        {
            Core = core;
        }

        public PdfIndirectObject AddToBody(PdfObject obj) => new PdfIndirectObject(Core.AddToBody(obj.Core));
    }

    /// <summary>
    /// Only a few of iTextSharp's drawing calls exist here, each passed straight to the core
    /// object.
    /// </summary>
    public class PdfContentByte
    {
        public const int ALIGN_CENTER = 1;

        internal readonly L.PdfContentByte Core;

        internal PdfContentByte(L.PdfContentByte core)
        {
            Core = core;
        }

        public void AddImage(Image image) => Core.AddImage(image.Core);

        public void SetGState(PdfGState gstate) => Core.SetGState(gstate.Core);

        public void BeginText() => Core.BeginText();

        public void EndText() => Core.EndText();

        public void SetColorFill(BaseColor color) => Core.SetColorFill(color.Core);

        public void SetFontAndSize(BaseFont bf, float size) => Core.SetFontAndSize(bf.Core, size);

        public void SetTextMatrix(float x, float y) => Core.SetTextMatrix(x, y);

        public void ShowTextAligned(int alignment, string text, float x, float y, float rotation) => Core.ShowTextAligned(alignment, text, x, y, rotation);
    }

    public class PdfTemplate : PdfContentByte
    {
        internal PdfTemplate(L.PdfTemplate core) : base(core)
        {
        }
    }

    public class PdfAppearance : PdfTemplate
    {
        private PdfAppearance(L.PdfAppearance core) : base(core)
        {
        }

        public static PdfAppearance CreateAppearance(PdfWriter writer, float width, float height)
        {
            return new PdfAppearance(L.PdfAppearance.CreateAppearance(writer.Core, width, height));
        }
    }

    public class PdfGState
    {
        internal readonly L.PdfGState Core = new L.PdfGState();

        public float FillOpacity
        {
            set { Core.FillOpacity = value; }
        }
    }

    public class BaseFont
    {
        public const string IDENTITY_H = "Identity-H";

        internal readonly L.BaseFont Core;

        private BaseFont(L.BaseFont core)
        {
            Core = core;
        }

        /// <summary>
        /// Unlike iTextSharp, which uses the name as given, this stub turns every backslash into
        /// the platform's separator first, so a relative path such as fonts\simsun.ttc also opens
        /// where the separator is a slash.
        /// </summary>
        public static BaseFont CreateFont(string name, string encoding, bool embedded)
        {
            // iTextSharp first asks File.Exists, which Mono's MONO_IOMAP answers false for a relative backslash path.
            return new BaseFont(L.BaseFont.CreateFont(name.Replace('\\', System.IO.Path.DirectorySeparatorChar), encoding, embedded));
        }
    }
}
