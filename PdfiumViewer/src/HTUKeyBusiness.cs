using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.Prinera.Key;
using UKey;

namespace PdfiumViewer
{
    /// <summary>
    /// The UKey device calls, over the UKey soft token (one device; the key type is accepted as given).
    /// </summary>
    public class HTUKeyBusiness
    {
        public class VerifyPasswordReturn
        {
            public bool Result { get; set; }
        }

        public class DevInfoReturn
        {
            public string SerialNumber { get; set; }
        }

        /// <summary>
        /// "0" when the device is there, otherwise the error text.
        /// </summary>
        public string DeviceOperations(UKeyType t)
        {
            string error;
            return SoftToken.Open(out error) != null ? "0" : error;
        }

        public DevInfoReturn GetDevInfo(UKeyType t)
        {
            SoftToken token = SoftToken.Open(out _);
            return token == null ? null : new DevInfoReturn { SerialNumber = token.SerialNumber };
        }

        public VerifyPasswordReturn VerifyPassword(string password, UKeyType t)
        {
            return new VerifyPasswordReturn { Result = SoftToken.Open(out _)?.VerifyPin(password) == true };
        }

        /// <summary>
        /// The certificate on the key (reading it needs no PIN); null when there is no device.
        /// </summary>
        public GetUKeyCertificateResp GetUKeyCertificate(string pin, UKeyType t)
        {
            SoftToken token = SoftToken.Open(out _);
            return token == null ? null : new GetUKeyCertificateResp { Certificate = new X509Certificate2(token.ExportCertificate()) };
        }

        /// <summary>
        /// The PNG bytes of each seal image on the key; null when there is no device.
        /// </summary>
        public List<byte[]> ReadSealImages(UKeyType t)
        {
            return SoftToken.Open(out _)?.ReadSealImages();
        }
    }
}
