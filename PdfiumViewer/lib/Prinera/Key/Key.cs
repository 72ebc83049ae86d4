using System.Security.Cryptography.X509Certificates;
using UKey;

namespace iTextSharp.Prinera.Key
{
    public enum UKeyType
    {
        None,
        ACCL,
        FeiTianUKey,
        HuaToUKey
    }

    public class GetUKeyCertificateResp
    {
        public X509Certificate2 Certificate { get; set; }
    }

    public class SignedDataResp
    {
        // SM3withSM2 signature (DER r,s); null when the key is missing or the pin is wrong.
        public byte[] SignedData { get; set; }

        internal static SignedDataResp Sign(string pin, byte[] data)
        {
            return new SignedDataResp { SignedData = SoftToken.Open(out _)?.SignData(pin, data) };
        }
    }

    public static class FTKeyBuiness
    {
        public static SignedDataResp SignECCData(string pin, byte[] data)
        {
            return SignedDataResp.Sign(pin, data);
        }
    }

    public static class WTKeyBuiness
    {
        public static SignedDataResp SignECCData(string pin, byte[] data)
        {
            return SignedDataResp.Sign(pin, data);
        }
    }
}
