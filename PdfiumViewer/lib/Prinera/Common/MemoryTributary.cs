using System.IO;

namespace iTextSharp.Prinera.Common
{
    // An expandable in-memory stream; ToArray still works after Close (as MemoryStream's does).
    public class MemoryTributary : MemoryStream
    {
        public MemoryTributary()
        {
        }

        public MemoryTributary(byte[] data)
        {
            Write(data, 0, data.Length);
            Position = 0;
        }
    }

    public class SignPDFResult
    {
        public bool Result { get; set; }

        public string Message { get; set; }
    }
}
