using System;
using CalneVelESignetSignPDFClient.API;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace iTextSharp.Prinera.Common
{
    // Signs with the corp's key held by the e-seal server (/eseal/serverSign).
    public class ServerSignature : IExternalSignature
    {
        private readonly string _encryptionAlgorithm;
        private readonly string _hashAlgorithm;
        private readonly string _corpName;
        private readonly string _creditCode;

        public ServerSignature(string encryptionAlgorithm, string hashAlgorithm, string corpName, string creditCode)
        {
            _encryptionAlgorithm = encryptionAlgorithm;
            _hashAlgorithm = hashAlgorithm;
            _corpName = corpName;
            _creditCode = creditCode;
        }

        public string GetHashAlgorithm()
        {
            return _hashAlgorithm;
        }

        public string GetEncryptionAlgorithm()
        {
            return _encryptionAlgorithm;
        }

        public byte[] Sign(byte[] message)
        {
            return ESignetHelper.ServerSign(_corpName, _creditCode, _hashAlgorithm.Replace("-", "") + "with" + _encryptionAlgorithm, message);
        }
    }

    // Signs a seal annotation's hash: on the server, with a local key, or on the UKey.
    public class SignatureAnnotation
    {
        private readonly string _corpName;
        private readonly string _corpTaxNo;
        private readonly AsymmetricKeyParameter _privateKey;
        private readonly Func<byte[], byte[]> _keySign;

        public SignatureAnnotation(string corpName, string corpTaxNo)
        {
            _corpName = corpName;
            _corpTaxNo = corpTaxNo;
        }

        public SignatureAnnotation(AsymmetricKeyParameter privateKey)
        {
            _privateKey = privateKey ?? throw new ArgumentNullException(nameof(privateKey));
        }

        public SignatureAnnotation(Func<byte[], byte[]> keySign)
        {
            _keySign = keySign;
        }

        public byte[] Sign(byte[] data, string algorithm)
        {
            if (_keySign != null)
            {
                return _keySign(data);
            }
            if (_privateKey == null)
            {
                return ESignetHelper.ServerSign(_corpName, _corpTaxNo, algorithm, data);
            }
            ISigner signer = SignerUtilities.GetSigner(algorithm);
            signer.Init(true, _privateKey);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }
    }

    public class PRINERAMessageDigest
    {
        private readonly IDigest _digest;

        public PRINERAMessageDigest(IDigest digest)
        {
            _digest = digest;
        }

        public void Update(byte[] data)
        {
            _digest.BlockUpdate(data, 0, data.Length);
        }

        public byte[] Digest()
        {
            byte[] hash = new byte[_digest.GetDigestSize()];
            _digest.DoFinal(hash, 0);
            return hash;
        }
    }

    public static class HashPDFDoc10
    {
        // Digest over every page's content bytes, then the seal image bytes.
        public static byte[] GetHashByte(PdfReader reader, byte[] annotImage, PRINERAMessageDigest digest)
        {
            for (int i = 1; i <= reader.NumberOfPages; i++)
            {
                digest.Update(reader.GetPageContent(i));
            }
            digest.Update(annotImage);
            return digest.Digest();
        }
    }

    // Names of the seal annotation's entries.
    public static class ESealName
    {
        public static readonly PdfName NEWHASH = new PdfName("NewHash");
        public static readonly PdfName HASH_TYPE = new PdfName("HashType");
        public static readonly PdfName HASH_TYPE_SM3 = new PdfName("SM3");
        public static readonly PdfName HASH_TYPE_SHA256 = new PdfName("SHA256");
        public static readonly PdfName SIG_MSG = new PdfName("SigMsg");
        public static readonly PdfName SignType = new PdfName("SignType");
        public static readonly PdfName Sign_Type_JIMIJI = new PdfName("JiMiJi");
        public static readonly PdfName Sign_Type_TIMES = new PdfName("Times");
        public static readonly PdfName AnnotImg = new PdfName("AnnotImg");
        public static readonly PdfName Id = new PdfName("Id");
        public static readonly PdfName SEAL = new PdfName("Seal");
        public static readonly PdfName SignId = new PdfName("SignId");
        public static readonly PdfName AnnotAddTime = new PdfName("AnnotAddTime");
    }
}
