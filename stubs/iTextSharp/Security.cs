// Stands in for iTextSharp 5 (iTextSharp.text.pdf.security): external signatures and detached CMS signing (RSA and SM2/SM3) with Portable.BouncyCastle.
extern alias lgpl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using CmsAttribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using Time = Org.BouncyCastle.Asn1.Cms.Time;
using L = lgpl::iTextSharp.text.pdf;

namespace iTextSharp.text.pdf.security
{
    public interface IExternalSignature
    {
        string GetHashAlgorithm();

        string GetEncryptionAlgorithm();

        byte[] Sign(byte[] message);
    }

    public interface ICrlClient
    {
    }

    public interface IOcspClient
    {
    }

    public interface ITSAClient
    {
    }

    public enum CryptoStandard
    {
        CMS
    }

    public class PrivateKeySignature : IExternalSignature
    {
        private readonly ICipherParameters pk;
        private readonly string hashAlgorithm;
        private readonly string encryptionAlgorithm;

        public PrivateKeySignature(ICipherParameters pk, string hashAlgorithm)
        {
            this.pk = pk;
            // The hyphens are dropped, so "SHA-256" comes back as "SHA256"; iTextSharp 5 returns
            // the hyphenated name, such as SHA-256, from GetHashAlgorithm.
            this.hashAlgorithm = hashAlgorithm.Replace("-", "").ToUpperInvariant();
            if (pk is RsaKeyParameters)
            {
                encryptionAlgorithm = "RSA";
            }
            else if (pk is ECKeyParameters)
            {
                // Any EC key is named SM2 here, so Sign asks for a signer such as SM3withSM2;
                // iTextSharp 5 names an EC key ECDSA, and it also has a DSA case that this stub
                // lacks.
                encryptionAlgorithm = "SM2";
            }
            else
            {
                throw new ArgumentException("Unsupported key: " + pk?.GetType().Name);
            }
        }

        public string GetHashAlgorithm() => hashAlgorithm;

        public string GetEncryptionAlgorithm() => encryptionAlgorithm;

        public byte[] Sign(byte[] message)
        {
            ISigner signer = SignerUtilities.GetSigner(hashAlgorithm + "with" + encryptionAlgorithm);
            signer.Init(true, pk);
            signer.BlockUpdate(message, 0, message.Length);
            return signer.GenerateSignature();
        }
    }

    public static class MakeSignature
    {
        /// <summary>
        /// This stub ignores crlList, ocspClient, tsaClient and sigtype, so no revocation data or
        /// timestamp goes into the signature; iTextSharp 5 embeds what those clients return.
        /// </summary>
        public static void SignDetached(PdfSignatureAppearance sap, IExternalSignature externalSignature, ICollection<X509Certificate> chain,
            ICollection<ICrlClient> crlList, IOcspClient ocspClient, ITSAClient tsaClient, int estimatedSize, CryptoStandard sigtype)
        {
            var certs = chain.ToList();
            if (estimatedSize == 0)
            {
                estimatedSize = 8192 + certs.Sum(c => c.GetEncoded().Length);
            }
            var core = sap.Core;
            sap.PrepareAppearance(certs);

            var dic = new L.PdfSignature(L.PdfName.AdobePpklite, L.PdfName.AdbePkcs7Detached);
            dic.Date = new L.PdfDate(core.SignDate);
            var cn = certs[0].SubjectDN.GetValueList(X509Name.CN);
            dic.Name = cn.Count > 0 ? cn[0].ToString() : certs[0].SubjectDN.ToString();
            if (sap.Reason != null)
            {
                dic.Reason = sap.Reason;
            }
            if (sap.Location != null)
            {
                dic.Location = sap.Location;
            }
            core.CryptoDictionary = dic;
            var exclusion = new lgpl::System.util.NullValueDictionary<L.PdfName, int>();
            exclusion[L.PdfName.Contents] = estimatedSize * 2 + 2;
            core.PreClose(exclusion);

            string hash = externalSignature.GetHashAlgorithm().Replace("-", "").ToUpperInvariant();
            IDigest digest = DigestUtilities.GetDigest(hash);
            var buf = new byte[8192];
            int n;
            Stream range = core.RangeStream;
            while ((n = range.Read(buf, 0, buf.Length)) > 0)
            {
                digest.BlockUpdate(buf, 0, n);
            }
            byte[] cms = BuildCms(externalSignature, hash, DigestUtilities.DoFinal(digest), core.SignDate, certs);
            if (cms.Length > estimatedSize)
            {
                throw new IOException("Not enough space");
            }
            var contents = new byte[estimatedSize];
            Array.Copy(cms, contents, cms.Length);
            var update = new L.PdfDictionary();
            update.Put(L.PdfName.Contents, new L.PdfString(contents).SetHexWriting(true));
            core.Close(update);
            sap.Output.Close();
        }

        // Detached CMS SignedData: signed attributes contentType, signingTime and messageDigest; the external signature signs their DER SET.
        private static byte[] BuildCms(IExternalSignature externalSignature, string hash, byte[] messageDigest, DateTime signDate, List<X509Certificate> certs)
        {
            var digestAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier(DigestOid(hash)), DerNull.Instance);
            var signedAttributes = new DerSet(
                new CmsAttribute(CmsAttributes.ContentType, new DerSet(CmsObjectIdentifiers.Data)),
                new CmsAttribute(CmsAttributes.SigningTime, new DerSet(new Time(signDate.ToUniversalTime()))),
                new CmsAttribute(CmsAttributes.MessageDigest, new DerSet(new DerOctetString(messageDigest))));
            byte[] signature = externalSignature.Sign(signedAttributes.GetEncoded(Asn1Encodable.Der));
            string encryption = externalSignature.GetEncryptionAlgorithm();
            AlgorithmIdentifier signatureAlgorithm;
            if (encryption == "RSA")
            {
                signatureAlgorithm = new AlgorithmIdentifier(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.RsaEncryption, DerNull.Instance);
            }
            else if (encryption == "SM2")
            {
                signatureAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier("1.2.156.10197.1.501"));
            }
            else
            {
                throw new NotSupportedException("Unsupported encryption algorithm: " + encryption);
            }
            var signer = new SignerInfo(new SignerIdentifier(new IssuerAndSerialNumber(certs[0].IssuerDN, certs[0].SerialNumber)),
                digestAlgorithm, signedAttributes, signatureAlgorithm, new DerOctetString(signature), null);
            var signedData = new SignedData(new DerSet(digestAlgorithm), new ContentInfo(CmsObjectIdentifiers.Data, null),
                new DerSet(certs.Select(c => (Asn1Encodable)c.CertificateStructure).ToArray()), null, new DerSet(signer));
            return new ContentInfo(CmsObjectIdentifiers.SignedData, signedData).GetEncoded(Asn1Encodable.Der);
        }

        private static string DigestOid(string hash)
        {
            switch (hash)
            {
                case "SHA1": return "1.3.14.3.2.26";
                case "SHA256": return "2.16.840.1.101.3.4.2.1";
                case "SM3": return "1.2.156.10197.1.401";
                default: throw new NotSupportedException("Unsupported hash algorithm: " + hash);
            }
        }
    }
}
