using System;
using System.Collections.Generic;
using System.IO;
using AYYESignSDK;
using CalneVelESignetSignPDFClient.API;
using CalneVelESignetSignPDFClient.Common;
using CalneVelESignetSignPDFClient.Models;
using CalneVelESignetSignPDFClient.Models.API.ESignet;
using iTextSharp.Prinera.Common;
using iTextSharp.Prinera.Key;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.X509;

namespace PdfiumViewer
{
    /// <summary>
    /// UKey signing, seal look-up under a point, and the e-seal server calls of the seal dialog.
    /// </summary>
    public static class PDFHelper
    {
        public static string _sourceFile;

        /// <summary>
        /// Signs with the UKey: its certificate, the CMS and the seal annotation signed on the key through
        /// SignControl.SignCallBackEvent. signType as CloudSignPDF: 0 single, 1 pages[0]..pages[^1], 2 cross-page,
        /// 3 chosen pages, 4 QR code.
        /// </summary>
        public static SignPDFResult SignPDF(MemoryTributary src, ref MemoryTributary output, string picPath, int height, int width, int x, int y, int signType, int[] pages, int pageIndex, int pageCount, bool bWatermark, string watermark, string pin, string serialNumber, UKeyType keyType, string tempPath, PdfMatches matches, List<IList<PdfRectangle>> bounds)
        {
            SignPDFResult rt = new SignPDFResult();
            try
            {
                if (bWatermark)
                {
                    string file;
                    if (!PDFAPIHelper.SetWaterMark(src, out file, watermark, tempPath))
                    {
                        rt.Message = "水印添加失败。";
                        return rt;
                    }
                    src = new MemoryTributary(File.ReadAllBytes(file));
                }
                GetUKeyCertificateResp resp = new HTUKeyBusiness().GetUKeyCertificate(pin, keyType);
                if (resp == null || resp.Certificate == null)
                {
                    rt.Message = "读取UKey证书失败。";
                    return rt;
                }
                X509Certificate cer = new X509CertificateParser().ReadCertificate(resp.Certificate.RawData);
                // SignCallBackEvent signs with the PIN and key type it finds on SignControl.
                SignControl.pin = pin;
                SignControl.ukeyType = keyType;
                // A seal without local key and corp: PDFAPIHelper signs its annotation on the key.
                SignetsItem signet = new SignetsItem { CAType = "SM2", KeySn = serialNumber };
                IExternalSignature sig = new KeySignature();
                switch (signType)
                {
                    case 0:
                        rt.Result = PDFAPIHelper.SignPDFSingle(src, ref output, signet, null, picPath, height, width, x, y, pageIndex, pin, cer, sig);
                        break;
                    case 1:
                        rt.Result = PDFAPIHelper.SignPDFEveryPage(src, ref output, signet, null, picPath, height, width, x, y, pages[0], pages[pages.Length - 1], pageIndex, pin, cer, sig, tempPath);
                        break;
                    case 2:
                        rt.Result = PDFAPIHelper.SignPDFQF(src, ref output, signet, null, pageCount, picPath, pin, cer, x, y, sig, tempPath);
                        break;
                    case 3:
                        rt.Result = PDFAPIHelper.SignPDFCustomPage(src, ref output, signet, null, picPath, height, width, x, y, pages, pageIndex, pin, cer, sig, tempPath);
                        break;
                    case 4:
                        rt.Result = PDFAPIHelper.SignPDFQRCode(src, ref output, picPath, height, width, x, y, pageIndex, pin, cer, sig);
                        break;
                }
            }
            catch (Exception ex)
            {
                rt.Message = ex.Message;
            }
            return rt;
        }

        public static VerifyPdfAnnotMod VerifyPdfAnnotSingle(MemoryTributary pdf, int page1Based, float x, float y)
        {
            return VerifyPdfAnnot(pdf, page1Based, x, y);
        }

        /// <summary>
        /// The seal annotation whose /Rect holds the PDF point on that page, with the certificate of its
        /// signature (the field named by its /SignId); null when there is none.
        /// </summary>
        public static VerifyPdfAnnotMod VerifyPdfAnnot(MemoryTributary pdf, int page1Based, float x, float y)
        {
            byte[] bytes = pdf.ToArray();
            PdfReader reader = new PdfReader(bytes);
            PdfArray annots = reader.GetPageN(page1Based).GetAsArray(PdfName.ANNOTS);
            for (int i = 0; annots != null && i < annots.Size; i++)
            {
                PdfDictionary annot = annots.GetAsDict(i);
                PdfArray rect = annot == null ? null : annot.GetAsArray(PdfName.RECT);
                if (rect == null || !ESealName.SEAL.Equals(annot.GetAsName(PdfName.SUBTYPE)))
                {
                    continue;
                }
                float x1 = rect.GetAsNumber(0).FloatValue, y1 = rect.GetAsNumber(1).FloatValue;
                float x2 = rect.GetAsNumber(2).FloatValue, y2 = rect.GetAsNumber(3).FloatValue;
                if (x < Math.Min(x1, x2) || x > Math.Max(x1, x2) || y < Math.Min(y1, y2) || y > Math.Max(y1, y2))
                {
                    continue;
                }
                VerifyPdfAnnotMod mod = new VerifyPdfAnnotMod();
                PRStream img = PdfReader.GetPdfObject(annot.Get(ESealName.AnnotImg)) as PRStream;
                mod.SealImage = img == null ? null : PdfReader.GetStreamBytes(img);
                PdfString signId = annot.GetAsString(ESealName.SignId);
                VerifyPDFResult result = new AYYESignSDKAPI().VerifyPDF(new MemoryTributary(bytes));
                PDFSignetInfo info = signId == null ? null : result.PDFSignetInfos.Find(s => s.SignetID == signId.ToUnicodeString());
                if (info != null)
                {
                    mod.Cert = info.Cert;
                    mod.Signer = info.SubjectDN;
                    mod.SignTime = info.SignDate;
                    mod.IsVerify = info.isVerify;
                }
                return mod;
            }
            return null;
        }

        public static SignetList GetSignets(string serverUrl, string adminPhone, string clientId)
        {
            SignetList list = ESignetHelper.Post<SignetList>(serverUrl, "/eseal/getSignets", new JObject { ["adminPhone"] = adminPhone, ["clientId"] = clientId }).Data;
            return list != null && list.Signets != null ? list : new SignetList { Signets = new List<SignetsItem>() };
        }

        public static APIReturnMod<SignetsItem> GetElectronicSignetInfo(string serverUrl, string keySn, string clientId)
        {
            return ESignetHelper.Post<SignetsItem>(serverUrl, "/eseal/getSignetInfo", new JObject { ["keySn"] = keySn, ["clientId"] = clientId });
        }

        public static bool VerifySignPassword(string serverUrl, string keySn, string password, string isAssign, string assignPhone)
        {
            return ESignetHelper.Post<JToken>(serverUrl, "/eseal/verifySignPassword", new JObject { ["keySn"] = keySn, ["password"] = password, ["isAssign"] = isAssign, ["assignPhone"] = assignPhone }).Code == ErrorCode.成功;
        }

        /// <summary>
        /// The CMS signature made on the UKey (SM3withSM2 over the signed attributes).
        /// </summary>
        private class KeySignature : IExternalSignature
        {
            public string GetHashAlgorithm()
            {
                return "SM3";
            }

            public string GetEncryptionAlgorithm()
            {
                return "SM2";
            }

            public byte[] Sign(byte[] message)
            {
                return SignControl.SignCallBackEvent(message);
            }
        }
    }
}
