using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTextSharp.Prinera.Common;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using X509CertificateStructure = Org.BouncyCastle.Asn1.X509.X509CertificateStructure;

namespace AYYESignSDK
{
    public class PDFSignetInfo
    {
        public string SignetID { get; set; }
        public string SubjectDN { get; set; }
        public DateTime SignDate { get; set; }
        public bool isVerify { get; set; }
        public X509Certificate Cert { get; set; }
        public int SignPage { get; set; }
        public float[] Rect { get; set; }
    }

    public class VerifyPDFResult
    {
        public VerifyPDFResult()
        {
            PDFSignetInfos = new List<PDFSignetInfo>();
        }

        public int SignetCount { get; set; }
        public List<PDFSignetInfo> PDFSignetInfos { get; set; }
    }

    // Offline check of every signature of a PDF: the CMS in /Contents against the bytes of /ByteRange.
    public class AYYESignSDKAPI
    {
        public VerifyPDFResult VerifyPDF(Stream pdf)
        {
            var ms = new MemoryStream();
            pdf.CopyTo(ms);
            byte[] file = ms.ToArray();
            var reader = new PdfReader(file);
            var result = new VerifyPDFResult();
            foreach (string name in reader.AcroFields.GetSignatureNames())
            {
                PdfDictionary sig = reader.AcroFields.GetSignatureDictionary(name);
                var info = new PDFSignetInfo { SignetID = name };
                try
                {
                    info.isVerify = Check(file, sig, info);
                }
                catch (Exception)
                {
                    info.isVerify = false;
                }
                info.SubjectDN = info.Cert != null ? info.Cert.SubjectDN.ToString() : "CN=" + name;
                FindAnnotation(reader, name, info);
                result.PDFSignetInfos.Add(info);
            }
            result.SignetCount = result.PDFSignetInfos.Count;
            return result;
        }

        private static bool Check(byte[] file, PdfDictionary sig, PDFSignetInfo info)
        {
            PdfArray range = sig.GetAsArray(PdfName.BYTERANGE);
            var data = new MemoryStream();
            for (int i = 0; i + 1 < range.Size; i += 2)
            {
                data.Write(file, range.GetAsNumber(i).IntValue, range.GetAsNumber(i + 1).IntValue);
            }
            byte[] contents = sig.GetAsString(PdfName.CONTENTS).GetOriginalBytes();
            var content = ContentInfo.GetInstance(new Asn1InputStream(contents).ReadObject());
            var signed = SignedData.GetInstance(content.Content);
            var signer = SignerInfo.GetInstance(signed.SignerInfos[0]);
            info.Cert = FindCert(signed, signer);

            IDigest digest = DigestUtilities.GetDigest(signer.DigestAlgorithm.Algorithm);
            byte[] hash = DigestUtilities.DoFinal(digest, data.ToArray());
            var attrs = new AttributeTable(signer.AuthenticatedAttributes);
            Attribute time = attrs[CmsAttributes.SigningTime];
            if (time != null)
            {
                info.SignDate = Time.GetInstance(time.AttrValues[0]).Date.ToLocalTime();
            }
            Attribute md = attrs[CmsAttributes.MessageDigest];
            if (md == null || !Arrays.ConstantTimeAreEqual(hash, Asn1OctetString.GetInstance(md.AttrValues[0]).GetOctets()))
            {
                return false;
            }
            string encryption = signer.DigestEncryptionAlgorithm.Algorithm.Id;
            ISigner verifier = encryption == "1.2.840.113549.1.1.1"
                ? SignerUtilities.GetSigner(digest.AlgorithmName.Replace("-", "") + "withRSA")
                : encryption.StartsWith("1.2.156.10197.1.") ? SignerUtilities.GetSigner("SM3withSM2") : SignerUtilities.GetSigner(encryption);
            byte[] signedAttrs = signer.AuthenticatedAttributes.GetEncoded(Asn1Encodable.Der);
            verifier.Init(false, info.Cert.GetPublicKey());
            verifier.BlockUpdate(signedAttrs, 0, signedAttrs.Length);
            return verifier.VerifySignature(signer.EncryptedDigest.GetOctets());
        }

        private static X509Certificate FindCert(SignedData signed, SignerInfo signer)
        {
            List<X509Certificate> certs = signed.Certificates.Cast<Asn1Encodable>()
                .Select(c => new X509Certificate(X509CertificateStructure.GetInstance(c))).ToList();
            if (signer.SignerID.IsTagged)
            {
                return certs.FirstOrDefault();
            }
            IssuerAndSerialNumber id = IssuerAndSerialNumber.GetInstance(signer.SignerID.ID);
            return certs.FirstOrDefault(c => c.SerialNumber.Equals(id.SerialNumber.Value) && c.IssuerDN.Equivalent(id.Name));
        }

        // Page and /Rect of the seal annotation whose /SignId is the field name, else of the signature widget.
        private static void FindAnnotation(PdfReader reader, string name, PDFSignetInfo info)
        {
            for (int page = 1; page <= reader.NumberOfPages; page++)
            {
                PdfArray annots = reader.GetPageN(page).GetAsArray(PdfName.ANNOTS);
                for (int i = 0; annots != null && i < annots.Size; i++)
                {
                    PdfDictionary annot = annots.GetAsDict(i);
                    bool seal = Text(annot?.GetAsString(ESealName.SignId)) == name;
                    if (seal || (info.Rect == null && Text(annot?.GetAsString(PdfName.T)) == name))
                    {
                        PdfArray r = annot.GetAsArray(PdfName.RECT);
                        float[] v = Enumerable.Range(0, 4).Select(k => r.GetAsNumber(k).FloatValue).ToArray();
                        info.Rect = new[] { Math.Min(v[0], v[2]), Math.Min(v[1], v[3]), Math.Max(v[0], v[2]), Math.Max(v[1], v[3]) };
                        info.SignPage = page;
                        if (seal)
                        {
                            return;
                        }
                    }
                }
            }
            if (info.Rect == null)
            {
                info.Rect = new float[4];
                info.SignPage = 1;
            }
        }

        private static string Text(PdfString s)
        {
            return s?.ToUnicodeString();
        }
    }
}
