// Stands in for iTextSharp 5 (iTextSharp.text.pdf): PdfReader and AcroFields over iTextSharp.LGPLv2.Core.
extern alias lgpl;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    /// <summary>
    /// Unlike iTextSharp, no overload takes an owner password.
    /// </summary>
    public class PdfReader
    {
        internal readonly L.PdfReader Core;

        public PdfReader(Stream isp)
        {
            Core = new L.PdfReader(isp);
        }

        public PdfReader(string filename)
        {
            Core = new L.PdfReader(filename);
        }

        public PdfReader(byte[] pdfIn)
        {
            Core = new L.PdfReader(pdfIn);
        }

        public int NumberOfPages => Core.NumberOfPages;

        /// <summary>
        /// Each read builds a new wrapper, though all of them share the core's fields.
        /// </summary>
        public AcroFields AcroFields => new AcroFields(Core.AcroFields);

        public PdfDictionary GetPageN(int pageNum) => (PdfDictionary)PdfObject.Wrap(Core.GetPageN(pageNum));

        public Rectangle GetPageSize(int index) => Rectangle.FromCore(Core.GetPageSize(index));

        public byte[] GetPageContent(int pageNum) => Core.GetPageContent(pageNum);

        public static byte[] GetStreamBytes(PRStream stream) => L.PdfReader.GetStreamBytes((L.PrStream)stream.Core);

        public static PdfObject GetPdfObject(PdfObject obj) => obj == null ? null : PdfObject.Wrap(L.PdfReader.GetPdfObject(obj.Core));

        public void Close() => Core.Close();
    }

    public class AcroFields
    {
        private readonly L.AcroFields core;

        internal AcroFields(L.AcroFields core)
        {
            this.core = core;
        }

        public List<string> GetSignatureNames() => core.GetSignatureNames().ToList();

        public PdfDictionary GetSignatureDictionary(string name) => (PdfDictionary)PdfObject.Wrap(core.GetSignatureDictionary(name));
    }
}
