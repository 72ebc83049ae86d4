// Stands in for iTextSharp 5 (iTextSharp.text.pdf): PDF objects, each holding the iTextSharp.LGPLv2.Core object.
extern alias lgpl;
using System;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public class PdfObject
    {
        internal readonly L.PdfObject Core;

        internal PdfObject(L.PdfObject core)
        {
            Core = core;
        }

        /// <summary>
        /// Each call builds a new wrapper, so two reads of one entry give different references,
        /// unlike iTextSharp, which returns the stored object; only PdfName compares by value.
        /// Types not listed, such as booleans and null objects, come back as a plain PdfObject
        /// rather than their own iTextSharp type.
        /// </summary>
        internal static PdfObject Wrap(L.PdfObject o)
        {
            switch (o)
            {
                case null: return null;
                case L.PrStream s: return new PRStream(s);
                case L.PdfStream s: return new PdfStream(s);
                case L.PdfDictionary d: return new PdfDictionary(d);
                case L.PdfArray a: return new PdfArray(a);
                case L.PdfName n: return new PdfName(n);
                case L.PdfNumber n: return new PdfNumber(n);
                case L.PdfString s: return new PdfString(s);
                case L.PdfIndirectReference r: return new PdfIndirectReference(r);
                default: return new PdfObject(o);
            }
        }
    }

    public class PdfName : PdfObject
    {
        public static readonly PdfName ROTATE = new PdfName("Rotate");
        public static readonly PdfName TYPE = new PdfName("Type");
        public static readonly PdfName ANNOT = new PdfName("Annot");
        public static readonly PdfName ANNOTS = new PdfName("Annots");
        public static readonly PdfName SUBTYPE = new PdfName("Subtype");
        public static readonly PdfName RECT = new PdfName("Rect");
        public static readonly PdfName CONTENTS = new PdfName("Contents");
        public static readonly PdfName BYTERANGE = new PdfName("ByteRange");
        public static readonly PdfName T = new PdfName("T");

        public PdfName(string name) : base(new L.PdfName(name))
        {
        }

        internal PdfName(L.PdfName core) : base(core)
        {
        }

        internal L.PdfName N => (L.PdfName)Core;

        public override bool Equals(object obj) => obj is PdfName n && N.Equals(n.N);

        public override int GetHashCode() => N.GetHashCode();
    }

    public class PdfNumber : PdfObject
    {
        internal PdfNumber(L.PdfNumber core) : base(core)
        {
        }

        public float FloatValue => ((L.PdfNumber)Core).FloatValue;

        public int IntValue => ((L.PdfNumber)Core).IntValue;
    }

    public class PdfString : PdfObject
    {
        public PdfString(string value) : base(new L.PdfString(value))
        {
        }

        internal PdfString(L.PdfString core) : base(core)
        {
        }

        public byte[] GetOriginalBytes() => ((L.PdfString)Core).GetOriginalBytes();

        public string ToUnicodeString() => ((L.PdfString)Core).ToUnicodeString();
    }

    public class PdfDate : PdfString
    {
        public PdfDate(DateTime d) : base(new L.PdfDate(d))
        {
        }
    }

    public class PdfIndirectReference : PdfObject
    {
        internal PdfIndirectReference(L.PdfIndirectReference core) : base(core)
        {
        }
    }

    public class PdfIndirectObject
    {
        private readonly L.PdfIndirectObject core;

        internal PdfIndirectObject(L.PdfIndirectObject core)
        {
            this.core = core;
        }

        public PdfIndirectReference IndirectReference => new PdfIndirectReference(core.IndirectReference);
    }

    /// <summary>
    /// No public constructor exists, unlike iTextSharp's PdfDictionary, so callers can't build an
    /// empty dictionary directly.
    /// </summary>
    public class PdfDictionary : PdfObject
    {
        internal PdfDictionary(L.PdfDictionary core) : base(core)
        {
        }

        internal L.PdfDictionary D => (L.PdfDictionary)Core;

        /// <summary>
        /// A null value throws here, while iTextSharp's Put removes the key when given null.
        /// </summary>
        public void Put(PdfName key, PdfObject value) => D.Put(key.N, value.Core);

        public PdfObject Get(PdfName key) => Wrap(D.Get(key.N));

        public PdfArray GetAsArray(PdfName key) => (PdfArray)Wrap(D.GetAsArray(key.N));

        public PdfString GetAsString(PdfName key) => (PdfString)Wrap(D.GetAsString(key.N));

        public PdfName GetAsName(PdfName key) => (PdfName)Wrap(D.GetAsName(key.N));

        public PdfNumber GetAsNumber(PdfName key) => (PdfNumber)Wrap(D.GetAsNumber(key.N));
    }

    /// <summary>
    /// Only the size and two typed getters exist; iTextSharp's PdfArray also offers Add and other
    /// members.
    /// </summary>
    public class PdfArray : PdfObject
    {
        internal PdfArray(L.PdfArray core) : base(core)
        {
        }

        private L.PdfArray A => (L.PdfArray)Core;

        public int Size => A.Size;

        public PdfNumber GetAsNumber(int idx) => (PdfNumber)Wrap(A.GetAsNumber(idx));

        public PdfDictionary GetAsDict(int idx) => (PdfDictionary)Wrap(A.GetAsDict(idx));
    }

    public class PdfStream : PdfDictionary
    {
        public PdfStream(byte[] bytes) : base(new L.PdfStream(bytes))
        {
        }

        internal PdfStream(L.PdfStream core) : base(core)
        {
        }
    }

    public class PRStream : PdfStream
    {
        internal PRStream(L.PrStream core) : base(core)
        {
        }
    }

    public class PdfAnnotation : PdfDictionary
    {
        public static readonly PdfName APPEARANCE_NORMAL = new PdfName("N");
        public const int FLAGS_PRINT = 4;

        public PdfAnnotation(PdfWriter writer, Rectangle rect) : base(new L.PdfAnnotation(writer.Core, rect.ToCore()))
        {
        }

        internal L.PdfAnnotation A => (L.PdfAnnotation)Core;

        public int Flags
        {
            set { A.Flags = value; }
        }

        public void SetAppearance(PdfName ap, PdfTemplate template) => A.SetAppearance(ap.N, (L.PdfTemplate)template.Core);
    }
}
