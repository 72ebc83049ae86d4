// Stands in for iTextSharp 5 (iTextSharp.text.pdf): PdfStamper and PdfSignatureAppearance over iTextSharp.LGPLv2.Core.
extern alias lgpl;
extern alias bc2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.X509;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfStamper
    {
        private readonly L.PdfStamper core;
        private readonly Stream os;
        private PdfSignatureAppearance appearance;

        public PdfStamper(PdfReader reader, Stream os) : this(new L.PdfStamper(reader.Core, os), os)
        {
        }

        private PdfStamper(L.PdfStamper core, Stream os)
        {
            this.core = core;
            this.os = os;
        }

        public static PdfStamper CreateSignature(PdfReader reader, Stream os, char pdfVersion, string tempFile, bool append)
        {
            return new PdfStamper(L.PdfStamper.CreateSignature(reader.Core, os, pdfVersion, tempFile, append), os);
        }

        public PdfSignatureAppearance SignatureAppearance => appearance ?? (appearance = new PdfSignatureAppearance(core.SignatureAppearance, os));

        /// <summary>
        /// Each read builds a fresh wrapper, though all of them share the one core writer.
        /// </summary>
        public PdfWriter Writer => new PdfWriter(core.Writer);

        public PdfContentByte GetOverContent(int pageNum) => new PdfContentByte(core.GetOverContent(pageNum));

        public void AddAnnotation(PdfAnnotation annot, int page) => core.AddAnnotation(annot.A, page);

        public void Close() => core.Close();
    }

    public class PdfSignatureAppearance
    {
        public const int NOT_CERTIFIED = 0;

        public enum RenderingMode
        {
            DESCRIPTION,
            NAME_AND_DESCRIPTION,
            GRAPHIC_AND_DESCRIPTION,
            GRAPHIC
        }

        internal readonly L.PdfSignatureAppearance Core;
        internal readonly Stream Output;
        private Image graphic;

        internal PdfSignatureAppearance(L.PdfSignatureAppearance core, Stream output)
        {
            Core = core;
            Output = output;
            Core.Acro6Layers = true;
        }

        public string Reason
        {
            get { return Core.Reason; }
            set { Core.Reason = value; }
        }

        public string Location
        {
            get { return Core.Location; }
            set { Core.Location = value; }
        }

        public int CertificationLevel
        {
            get { return Core.CertificationLevel; }
            set { Core.CertificationLevel = value; }
        }

        public Image SignatureGraphic
        {
            get { return graphic; }
            set { graphic = value; Core.SignatureGraphic = value?.Core; }
        }

        /// <summary>
        /// This mode is only stored; unlike iTextSharp, where it takes effect at signing, it
        /// reaches the core only when PrepareAppearance runs.
        /// </summary>
        public RenderingMode SignatureRenderingMode { get; set; }

        public void SetVisibleSignature(Rectangle pageRect, int page, string fieldName) => Core.SetVisibleSignature(pageRect.ToCore(), page, fieldName);

        // Gives the core the chain (for description text) and draws the seal for GRAPHIC, before PreClose builds the appearance.
        internal void PrepareAppearance(List<X509Certificate> chain)
        {
            var parser = new bc2::Org.BouncyCastle.X509.X509CertificateParser();
            Core.SetCrypto(null, chain.Select(c => parser.ReadCertificate(c.GetEncoded())).ToArray(), null, L.PdfSignatureAppearance.SelfSigned);
            if (SignatureRenderingMode != RenderingMode.GRAPHIC)
            {
                Core.Render = (L.PdfSignatureAppearance.SignatureRender)SignatureRenderingMode;
                return;
            }
            if (Core.IsInvisible())
            {
                return;
            }
            var img = graphic.Core;
            var rect = Core.Rect;
            float scale = Math.Min((rect.Width - 4) / img.Width, (rect.Height - 4) / img.Height);
            float w = img.Width * scale, h = img.Height * scale;
            Core.GetLayer(2).AddImage(img, w, 0, 0, h, (rect.Width - w) / 2, (rect.Height - h) / 2);
        }
    }
}
