// Stands in for iTextSharp 5 (iTextSharp.text): Rectangle, Image and BaseColor over iTextSharp.LGPLv2.Core.
extern alias lgpl;
using L = lgpl::iTextSharp.text;

namespace iTextSharp.text
{
    public class Rectangle
    {
        /// <summary>
        /// The edges are fixed once the rectangle is built; iTextSharp 5's Rectangle lets Left,
        /// Bottom, Right and Top be set.
        /// </summary>
        internal readonly float Llx, Lly, Urx, Ury;

        public Rectangle(float llx, float lly, float urx, float ury)
        {
            Llx = llx;
            Lly = lly;
            Urx = urx;
            Ury = ury;
        }

        public Rectangle(Rectangle rect) : this(rect.Llx, rect.Lly, rect.Urx, rect.Ury)
        {
        }

        public float Width => Urx - Llx;

        public float Height => Ury - Lly;

        internal L.Rectangle ToCore()
        {
            return new L.Rectangle(Llx, Lly, Urx, Ury);
        }

        internal static Rectangle FromCore(L.Rectangle r)
        {
            return new Rectangle(r.Left, r.Bottom, r.Right, r.Top);
        }
    }

    public class Image : Rectangle
    {
        internal readonly L.Image Core;

        private Image(L.Image core) : base(0, 0, core.Width, core.Height)
        {
            Core = core;
        }

        public static Image GetInstance(string file)
        {
            return new Image(L.Image.GetInstance(file));
        }

        // Windows GDI+ writes 96 dpi into the PNGs it saves, libgdiplus writes none: read a missing resolution as 96.
        public int DpiX => Core.DpiX == 0 ? 96 : Core.DpiX;

        public int DpiY => Core.DpiY == 0 ? 96 : Core.DpiY;

        public void SetAbsolutePosition(float absoluteX, float absoluteY)
        {
            Core.SetAbsolutePosition(absoluteX, absoluteY);
        }

        public void ScaleAbsolute(float newWidth, float newHeight)
        {
            Core.ScaleAbsolute(newWidth, newHeight);
        }
    }

    public class BaseColor
    {
        public static readonly BaseColor BLACK = new BaseColor(L.BaseColor.Black);

        internal readonly L.BaseColor Core;

        private BaseColor(L.BaseColor core)
        {
            Core = core;
        }
    }
}
