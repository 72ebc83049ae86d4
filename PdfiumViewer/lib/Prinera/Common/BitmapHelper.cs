using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace iTextSharp.Prinera.Common
{
    public class BitmapHelper
    {
        // Rotates the image by angle degrees onto a new bitmap, filled with background, that holds all of it.
        public Bitmap KiRotate(string imagePath, float angle, Color background)
        {
            // Files go through streams: libgdiplus does not take the backslash paths that MONO_IOMAP maps.
            using (var stream = File.OpenRead(imagePath))
            using (var src = new Bitmap(stream))
            {
                double rad = angle * Math.PI / 180;
                double cos = Math.Abs(Math.Cos(rad));
                double sin = Math.Abs(Math.Sin(rad));
                int w = (int)Math.Round(src.Width * cos + src.Height * sin);
                int h = (int)Math.Round(src.Width * sin + src.Height * cos);
                var dst = new Bitmap(Math.Max(w, 1), Math.Max(h, 1), PixelFormat.Format32bppArgb);
                dst.SetResolution(src.HorizontalResolution, src.VerticalResolution);
                using (Graphics g = Graphics.FromImage(dst))
                {
                    g.Clear(background);
                    g.TranslateTransform(dst.Width / 2f, dst.Height / 2f);
                    g.RotateTransform(angle);
                    g.DrawImage(src, -src.Width / 2f, -src.Height / 2f, src.Width, src.Height);
                }
                return dst;
            }
        }

        // Cuts the image into pieces vertical slices, saved as outDir + "Cut_H{i}.Png"; width/height give the slice size.
        public bool CutPictrueToStream(string imagePath, int pieces, bool flag, string outDir, ref int width, ref int height)
        {
            using (var stream = File.OpenRead(imagePath))
            using (var src = new Bitmap(stream))
            {
                if (pieces < 1 || src.Width / pieces < 1)
                {
                    return false;
                }
                Directory.CreateDirectory(outDir);
                width = src.Width / pieces;
                height = src.Height;
                for (int i = 0; i < pieces; i++)
                {
                    int w = i == pieces - 1 ? src.Width - width * i : width;
                    using (var slice = new Bitmap(w, height, PixelFormat.Format32bppArgb))
                    {
                        slice.SetResolution(src.HorizontalResolution, src.VerticalResolution);
                        using (Graphics g = Graphics.FromImage(slice))
                        {
                            g.DrawImage(src, new Rectangle(0, 0, w, height), new Rectangle(width * i, 0, w, height), GraphicsUnit.Pixel);
                        }
                        using (var file = File.Create(outDir + "Cut_H" + i + ".Png"))
                        {
                            slice.Save(file, ImageFormat.Png);
                        }
                    }
                }
                return true;
            }
        }
    }
}
