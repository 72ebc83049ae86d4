/*
 * Signs PDF documents with a company seal. CloudSignPDF checks the seal's authorisation,
 * optionally stamps a watermark, obtains a key and a certificate, and then hands the document to
 * one of five placement routines: one page, a page range, slices across pages, listed pages, or a
 * fixed image on the last page. Four of these routines compute one document hash and one signed
 * value. They attach a seal annotation carrying both to every target page under a shared signature
 * id, then add one invisible CMS signature field named by that id. BuildParameter and GenerateP10
 * produce the key pair and the PKCS#10 request that the certificate call needs, and any generated
 * key later signs both the annotations and the PDF. The remaining methods are standalone HTTP
 * helpers for form posts and multipart file upload.
 */
using CalneVelESignetSignPDFClient.API;
using CalneVelESignetSignPDFClient.Common;
using CalneVelESignetSignPDFClient.Models;
using CalneVelESignetSignPDFClient.Models.API.ESignet;
using iTextSharp.Prinera.Common;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Newtonsoft.Json;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using PdfRectangle = PdfiumViewer.PdfRectangle;
using Image = iTextSharp.text.Image;
using Rectangle = iTextSharp.text.Rectangle;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
namespace PdfiumViewer
{
    public class PDFAPIHelper
    {
        public static string _sourceFile;
        /// <summary>
        /// Every early exit puts its reason in the result's Message. Any exception is caught and
        /// its message copied into the result instead of being thrown, including a failure to parse
        /// the seal's IsAssign, AssignCount or AssignEndTime strings.
        /// </summary>
        public static SignPDFResult CloudSignPDF(MemoryTributary fs_pdf_source, ref MemoryTributary fs_pdf_out, string picPath, int height, int width, int x, int y, int SignType, int[] pages, int pageIndex, int PageCount, bool _bWatermark, string _watermark, string pin, string SerialNumber, SignetsItem signet, APIUserInfo user, string SignaturePwd, string url, string TempPath, PdfMatches _matches, List<IList<PdfRectangle>> _bounds)
        {
            SignPDFResult rt = new SignPDFResult();
            try
            {
                // Authorisation is enforced only when IsAssign parses as true. The seal is then
                // refused when no uses remain or its end date is today or earlier; for example, an
                // AssignEndTime equal to today's date fails the check.
                if (bool.Parse(signet.IsAssign))//该印章需要授权
                {
                    if (int.Parse(signet.AssignCount) <= 0
                        || DateTime.Parse(signet.AssignEndTime) <= DateTime.Today)
                    {
                        rt.Message = "该印章授权次数或者日期无效，请联系管理员确认！";
                        return rt;
                    }
                }

                IExternalSignature sig;
                AsymmetricKeyParameter key = null;
                string json;

                // With a watermark requested, the source is replaced by the watermarked copy that
                // SetWaterMark writes to a temporary file, so every later step signs the
                // watermarked bytes. A failure to watermark aborts the whole signing.
                if (_bWatermark)
                {
                    string waterMarkFile;
                    if (SetWaterMark(fs_pdf_source, out waterMarkFile, _watermark, TempPath))
                    {
                        using (FileStream fs = new FileStream(waterMarkFile, FileMode.Open))
                        {
                            byte[] bytes = new byte[fs.Length];

                            fs.Read(bytes, 0, bytes.Length);

                            fs.Close();

                            // From here on, the caller's original stream is no longer used; the
                            // new stream is rewound so PdfReader starts at the first byte.
                            fs_pdf_source = new MemoryTributary(bytes);

                            fs_pdf_source.Seek(0, SeekOrigin.Begin);

                        }
                    }
                    else
                    {
                        rt.Message = "水印添加失败。";
                        return rt;
                    }
                }

                // Must run before the certificate request. For seals that are not local, it
                // generates the key pair whose PKCS#10 request goes into json, and it also yields
                // the IExternalSignature and the annotation key that the placement routines use.
                // For local seals (IsTimesSign 0), json and key come back null.
                json = BuildParameter(signet, user,out sig,out key);

                APIReturnMod<ClientCertInfoMod> _ret;
                // Local seals fetch an existing certificate by company name and credit code. Other
                // seals submit the JSON containing the new request, so the returned certificate
                // belongs to the locally generated key.
                if (signet.IsTimesSign == 0)//本地签章获取证书
                {
                    _ret = new ESignetHelper().ClientGetServerCert(signet.CorpName, signet.CreditCode);
                }
                else
                {
                    _ret = new ESignetHelper().ClientGetCert(url, json, long.Parse(signet.ESignetID), signet.KeySn, SignaturePwd, signet.IsAssign, signet.AssignPhone);
                }

                // Any code other than ErrorCode.成功 aborts, with the service's message appended to
                // the result message.
                if (_ret.Code != ErrorCode.成功)
                {
                    rt.Message = "获取证书失败。" + _ret.Msg;
                    return rt;
                }

                // The certificate arrives Base64-encoded; it becomes the only entry in the chain
                // embedded in each CMS signature.
                X509Certificate cer = new X509CertificateParser().ReadCertificate(Convert.FromBase64String(_ret.Data.CertData));
                if (cer == null)
                {
                    rt.Message = "获取证书失败。";
                    return rt;
                }

                // SignType picks the placement: 0 is one page at pageIndex, 1 is every page from
                // pages[0] to the last element of pages, 2 is the picture sliced across PageCount
                // pages, 3 is only the listed pages, and 4 is a fixed image on the last page. With
                // SignType 1, an empty pages array throws and ends in the catch below; any other
                // SignType value signs nothing and leaves Result as constructed.
                switch (SignType)
                {
                    case 0://单页
                        rt.Result = SignPDFSingle(fs_pdf_source, ref fs_pdf_out, signet, key,
                                               picPath, height, width, x, y, pageIndex, pin, cer, sig);
                        break;
                    case 1://每页
                        rt.Result = SignPDFEveryPage(fs_pdf_source, ref fs_pdf_out, signet,
                                                  key, picPath, height, width, x, y, pages[0], pages[pages.Length - 1], pageIndex, pin,
                                                  cer, sig, TempPath);
                        break;
                    case 2://骑缝章
                        rt.Result = SignPDFQF(fs_pdf_source, ref fs_pdf_out, signet, key,
                                               PageCount, picPath, pin, cer, x, y, sig, TempPath);
                        break;
                    case 3://指定页
                        rt.Result = SignPDFCustomPage(fs_pdf_source, ref fs_pdf_out, signet,
                                                   key, picPath, height, width, x, y, pages, pageIndex, pin, cer, sig, TempPath);

                        break;
                    case 4://二维码骑缝
                        rt.Result = SignPDFQRCode(fs_pdf_source, ref fs_pdf_out, picPath,
                                                height, width, x, y, pageIndex, pin, cer, sig);

                        break;
                 }
                // The remaining count drops only after a successful signing, and only on this
                // in-memory seal object; this method does not save it anywhere.
                if (rt.Result && bool.Parse(signet.IsAssign))//判断是否授权，若是则需要减去1次
                {
                    signet.AssignCount =(int.Parse(signet.AssignCount)-1).ToString();

                }

                return rt;

            }
            catch (Exception ex)
            {
                rt.Message = ex.Message;
                return rt;
            }
        }

        /// <summary>
        /// Adds a seal annotation to every page from startPage to endPage inclusive, then one
        /// invisible signature over the whole incremental update. The result reaches the caller
        /// through fs_pdf_out; any exception gives false without saying which step failed.
        /// </summary>
        public static bool SignPDFEveryPage(MemoryTributary fs_pdf_source, ref MemoryTributary fs_pdf_out, SignetsItem signet,
                           AsymmetricKeyParameter priKey, string picPath, int height, int width, int x, int y,
                           int startPage, int endPage, int pageIndex, string pin,
                           X509Certificate cer, IExternalSignature signature, string TempPath)
        {
            try
            {
                //权限章ID_AnnotationId
               string signId = Guid.NewGuid().ToString();

                // The signId created just above is written into every annotation and used as the
                // signature field name, which is what ties the per-page seals to the single
                // signature.
                List<X509Certificate> chain = new List<X509Certificate>();
                chain.Add(cer);

                var stampImage = Image.GetInstance(picPath);

                stampImage.SetAbsolutePosition(0, 0);

                // Converts pixels to points at 72 per inch, rounding up to one decimal. For
                // example, 101 pixels at 96 dpi gives 101/96*72 = 75.75; times 10 is 757.5, the
                // ceiling is 758, so the result is 75.8 points.
                var IMGWidth = (float)Math.Ceiling((double)(stampImage.Width) / stampImage.DpiX * 72 * 10) / 10;
                var IMGHeight = (float)Math.Ceiling((double)(stampImage.Height) / stampImage.DpiY * 72 * 10) / 10;

                PdfReader reader = new PdfReader(fs_pdf_source);

                // Arguments: '\0' keeps the source PDF version, null means no temp file, and true
                // turns on append mode. Append mode writes the signature as an incremental update,
                // so earlier signatures in the source remain intact.
                PdfStamper stamper = PdfStamper.CreateSignature(reader, fs_pdf_out, '\0', null, true);
                // The seal rectangle is fixed here, with (x, y) as its lower-left corner and the
                // unrotated picture size as its extent. AddAnnotation rescales each page's image
                // to this rectangle's size.
                Rectangle rectangle = new Rectangle(x, y, x + IMGWidth, y + IMGHeight);

                stampImage.ScaleAbsolute(IMGWidth, IMGHeight);

                string R_picPathGuid = Guid.NewGuid().ToString();

                List<string> _listBmpPath = new List<string>();

                bool sm2 = signet.CAType == "SM2";

                // Only IsTimesSign 1 selects the second annotation layout in AddAnnotation; every
                // other value, including 2, uses the first.
                int signType = signet.IsTimesSign == 1 ? 1 : 0;

                // The hash and its signature are computed once, from the unmodified reader and the
                // original picture file, and then shared by every page's annotation.
                var annotHash = File.ReadAllBytes(picPath);
                var hash = GetAnnotHash(reader, sm2, annotHash);
                var annotSignedValue = GetAnnotSignedValue(sm2, signet.CorpName, signet.CreditCode, priKey, hash);

                for (int i = startPage; i <= endPage; i++)
                {
                    // A page with a non-zero /Rotate gets the picture turned by 360 minus that
                    // angle; for example, /Rotate 90 gives a 270-degree turn, offsetting the
                    // page's own rotation.
                    if (reader.GetPageN(i)
                       .GetAsNumber(PdfName.ROTATE) != null && reader.GetPageN(i)
                       .GetAsNumber(PdfName.ROTATE).FloatValue != 0)
                    {
                        string _picPath = string.Empty;
                        BitmapHelper _bitHelper = new BitmapHelper();

                        float angle = 360 - reader.GetPageN(i).GetAsNumber(PdfName.ROTATE).FloatValue;

                        // Rotated pictures are cached per angle within this call. The file name
                        // joins a GUID made once per call with the angle, so a second 90-degree
                        // page reuses the PNG saved for the first one.
                        var _tempPath = _listBmpPath.Where(s => s.Contains(R_picPathGuid + "_" + angle));

                        if (_tempPath.Count() == 0)
                        {
                            var _temp = _bitHelper.KiRotate(picPath, angle, Color.Transparent);

                            // The ConvertBmp folder under TempPath is not created here. It must
                            // already exist, otherwise the save throws and the method returns
                            // false.
                            _picPath = TempPath + "\\ConvertBmp\\C" + R_picPathGuid + "_" + angle + ".png";

                            _temp.Save(_picPath);
                            _temp.Dispose();

                            _listBmpPath.Add(_picPath);
                        }
                        else
                        {
                            _picPath = _tempPath.First();
                        }

                        stampImage = Image.GetInstance(_picPath);

                        // For rotated pages the point sizes are assigned crosswise: the height
                        // comes from the picture's width and the width from its height.
                        IMGHeight = (float)Math.Ceiling((double)(stampImage.Width) / stampImage.DpiX * 72 * 10) / 10;
                        IMGWidth = (float)Math.Ceiling((double)(stampImage.Height) / stampImage.DpiY * 72 * 10) / 10;
                    }
                    else
                    {
                        stampImage = Image.GetInstance(picPath);
                        IMGWidth = (float)Math.Ceiling((double)(stampImage.Width) / stampImage.DpiX * 72 * 10) / 10;
                        IMGHeight = (float)Math.Ceiling((double)(stampImage.Height) / stampImage.DpiY * 72 * 10) / 10;
                    }

                    stampImage.SetAbsolutePosition(0, 0);

                    stampImage.ScaleAbsolute(IMGWidth, IMGHeight);
                    // Each page gets its own annotation object and image stream, but all pages
                    // share the same hash, signed value and signId.
                    AddAnnotation(hash, annotHash, annotSignedValue, stamper, signType, sm2, signId, stampImage, rectangle, i);
                }

                PdfSignatureAppearance signatureAppearance = stamper.SignatureAppearance;

                // The signature field is zero-sized and therefore invisible; it sits on endPage
                // under the name signId. stampImage at this point is whichever image the last loop
                // pass loaded.
                signatureAppearance.SetVisibleSignature(new Rectangle(0, 0, 0, 0), endPage, signId);

                signatureAppearance.Reason = "signed";
                signatureAppearance.Location = "Location";

                signatureAppearance.SignatureGraphic = stampImage;

                signatureAppearance.CertificationLevel = PdfSignatureAppearance.NOT_CERTIFIED;

                signatureAppearance.SignatureRenderingMode = PdfSignatureAppearance.RenderingMode.GRAPHIC;

                // SignDetached computes the CMS signature through the given IExternalSignature and
                // closes the stamper. The three nulls skip CRLs, OCSP and timestamping, and 0 lets
                // the library estimate the signature size.
                MakeSignature.SignDetached(signatureAppearance, signature, chain, null, null, null, 0, CryptoStandard.CMS);

                // The caller's ref output is replaced by a new stream holding a copy of the signed
                // bytes, and the intermediate copy is closed.
                fs_pdf_source = new MemoryTributary(fs_pdf_out.ToArray());
                fs_pdf_out = new MemoryTributary(fs_pdf_source.ToArray());
                fs_pdf_source.Close();
                fs_pdf_source.Dispose();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same flow as SignPDFEveryPage, but for an explicit list of 1-based page
        /// numbers, and the signature field goes on the last listed page. An empty array skips the
        /// loop and then throws on the last-element lookup, which gives false. No signature graphic
        /// or rendering mode is set here.
        /// </summary>
        public static bool SignPDFCustomPage(MemoryTributary fs_pdf_source, ref MemoryTributary fs_pdf_out, SignetsItem signet,
                           AsymmetricKeyParameter priKey, string picPath, int height, int width, int x, int y,
                           int[] pages, int pageIndex, string pin,
                           X509Certificate cer, IExternalSignature signature, string TempPath)
        {
            try
            {
                //权限章ID_AnnotationId
                string signId = Guid.NewGuid().ToString();

                List<X509Certificate> chain = new List<X509Certificate>();
                chain.Add(cer);

                var stampImage = Image.GetInstance(picPath);

                stampImage.SetAbsolutePosition(0, 0);

                var IMGWidth = (float)Math.Ceiling((double)(stampImage.Width) / stampImage.DpiX * 72 * 10) / 10;
                var IMGHeight = (float)Math.Ceiling((double)(stampImage.Height) / stampImage.DpiY * 72 * 10) / 10;

                PdfReader reader = new PdfReader(fs_pdf_source);

                PdfStamper stamper = PdfStamper.CreateSignature(reader, fs_pdf_out, '\0', null, true);
                Rectangle rectangle = new Rectangle(x, y, x + IMGWidth, y + IMGHeight);

                stampImage.ScaleAbsolute(IMGWidth, IMGHeight);

                string R_picPathGuid = Guid.NewGuid().ToString();
                List<string> _listBmpPath = new List<string>();

                bool sm2 = signet.CAType == "SM2";
                int signType = signet.IsTimesSign == 1 ? 1 : 0;

                // The picture file is read here for the hash and again for each annotation's
                // embedded bytes, so it must stay readable for the whole call.
                var hash = GetAnnotHash(reader, sm2, File.ReadAllBytes(picPath));
                var annotSignedValue = GetAnnotSignedValue(sm2, signet.CorpName, signet.CreditCode, priKey, hash);

                for (int i = 0; i < pages.Length; i++)
                {
                    if (reader.GetPageN(pages[i])
                       .GetAsNumber(PdfName.ROTATE) != null && reader.GetPageN(pages[i])
                       .GetAsNumber(PdfName.ROTATE).FloatValue != 0)
                    {
                        string _picPath = string.Empty;
                        BitmapHelper _bitHelper = new BitmapHelper();

                        float angle = 360 - reader.GetPageN(pages[i]).GetAsNumber(PdfName.ROTATE).FloatValue;
                        var _tempPath = _listBmpPath.Where(s => s.Contains(R_picPathGuid + "_" + angle));

                        if (_tempPath.Count() == 0)
                        {
                            var _temp = _bitHelper.KiRotate(picPath, angle, Color.Transparent);

                            _picPath = TempPath + "\\ConvertBmp\\C" + R_picPathGuid + "_" + angle + ".png";

                            _temp.Save(_picPath);
                            _temp.Dispose();

                            _listBmpPath.Add(_picPath);
                        }
                        else
                        {
                            _picPath = _tempPath.First();
                        }

                        stampImage = Image.GetInstance(_picPath);

                        IMGHeight = (float)Math.Ceiling((double)(stampImage.Width) / stampImage.DpiX * 72 * 10) / 10;
                        IMGWidth = (float)Math.Ceiling((double)(stampImage.Height) / stampImage.DpiY * 72 * 10) / 10;
                    }
                    else
                    {
                        stampImage = Image.GetInstance(picPath);
                        IMGWidth = (float)Math.Ceiling((double)(stampImage.Width) / stampImage.DpiX * 72 * 10) / 10;
                        IMGHeight = (float)Math.Ceiling((double)(stampImage.Height) / stampImage.DpiY * 72 * 10) / 10;
                    }

                    // The original, unrotated picture bytes are embedded in every annotation, even
                    // where a rotated PNG is the image drawn.
                    AddAnnotation(hash, File.ReadAllBytes(picPath), annotSignedValue, stamper, signType, sm2, signId, stampImage, rectangle, pages[i]);
                }

                PdfSignatureAppearance signatureAppearance = stamper.SignatureAppearance;

                signatureAppearance.SetVisibleSignature(new Rectangle(0, 0, 0, 0), pages[pages.Length - 1], signId);

                signatureAppearance.Reason = "signed";
                signatureAppearance.Location = "Location";

                signatureAppearance.CertificationLevel = PdfSignatureAppearance.NOT_CERTIFIED;

                MakeSignature.SignDetached(signatureAppearance, signature, chain, null, null, null, 0, CryptoStandard.CMS);

                fs_pdf_source = new MemoryTributary(fs_pdf_out.ToArray());
                fs_pdf_out = new MemoryTributary(fs_pdf_source.ToArray());
                fs_pdf_source.Close();
                fs_pdf_source.Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Cross-page seal: the picture is cut into PageCount slices, and page i+1 gets slice i
        /// against its right-hand edge, so pages 1 to PageCount must exist. The output goes first
        /// to a private stream and is copied into outPutPdf only after signing succeeds.
        /// </summary>
        public static bool SignPDFQF(MemoryTributary souceFile, ref MemoryTributary outPutPdf,
            SignetsItem signet, AsymmetricKeyParameter priKey, int PageCount, string picPath, string pin,
            X509Certificate cer, float x, float y, IExternalSignature signature, string TempPath)
        {
            try
            {
                //权限章ID_AnnotationId
                string signId = Guid.NewGuid().ToString();
                BitmapHelper _bitmapHelper = new BitmapHelper();
                float YWidth = 0;
                float YHeight = 0;

                Rectangle _stamp = new Rectangle(100, 100, 200, 200);

                int W = 0;
                int H = 0;
                // Slices are written as Cut_H0.Png, Cut_H1.Png and so on under
                // TempPath\TempImages, and read back by index below; if the cutter reports false,
                // the method returns false.
                bool result = _bitmapHelper.CutPictrueToStream(picPath, PageCount, true,
                    TempPath + "\\TempImages\\", ref W, ref H);
                if (result)
                {
                    List<X509Certificate> chain = new List<X509Certificate>();
                    chain.Add(cer);
                    MemoryTributary _tempStream = new MemoryTributary();
                    var reader = new PdfReader(souceFile);
                    var stamper = PdfStamper.CreateSignature(reader, _tempStream, '\0', null, true);

                    var sm2 = signet.CAType == "SM2";
                    int signType = signet.IsTimesSign == 1 ? 1 : 0;

                    var annotHash = File.ReadAllBytes(picPath);
                    var hash = GetAnnotHash(reader, sm2, annotHash);
                    var annotSignedValue = GetAnnotSignedValue(sm2, signet.CorpName, signet.CreditCode, priKey, hash);
                    for (int i = 0; i < PageCount; i++)
                    {
                        // GetPageSize returns the size without applying /Rotate, so rotated pages
                        // place the slice against the page height and unrotated pages against the
                        // width.
                        Rectangle _pageSize = reader.GetPageSize(i + 1);
                        Image _img = null;
                        //读取切图
                        string _picPath = TempPath + "\\TempImages\\Cut_H" + i.ToString() + ".Png";
                        if (reader.GetPageN(i + 1).GetAsNumber(PdfName.ROTATE) != null && reader.GetPageN(i + 1).GetAsNumber(PdfName.ROTATE).FloatValue != 0)
                        {
                            //将这个切片印章图进行旋转
                            string _bmpPath = string.Empty;
                            // Each rotated slice is saved under a fresh GUID, so nothing is reused
                            // between pages that share an angle.
                            var angle = 360 - reader.GetPageN(i + 1).GetAsNumber(PdfName.ROTATE).FloatValue;
                            var _temp = _bitmapHelper.KiRotate(_picPath, angle, Color.Transparent);
                            _bmpPath = TempPath + "\\ConvertBmp\\C" + Guid.NewGuid().ToString() + "_" + angle + ".png";
                            _temp.Save(_bmpPath);
                            _temp.Dispose();
                            _img = Image.GetInstance(_bmpPath);
                            YWidth = (float)Math.Ceiling((double)(_img.Width) / _img.DpiX * 72 * 10) / 10;
                            YHeight = (float)Math.Ceiling((double)(_img.Height) / _img.DpiY * 72 * 10) / 10;

                            _stamp = new Rectangle(_pageSize.Height - YHeight, y, _pageSize.Height, y + YWidth);

                        }
                        else
                        {
                            _img = Image.GetInstance(_picPath);
                            // The rectangle's horizontal extent comes from the slice's pixel
                            // width. For example, a 40-pixel slice at 96 dpi is 30 points, so on a
                            // 595-point-wide page it spans x 565 to 595, and it spans vertically
                            // from y to y plus the slice's height in points.
                            YHeight = (float)Math.Ceiling((double)(_img.Width) / _img.DpiX * 72 * 10) / 10;
                            YWidth = (float)Math.Ceiling((double)(_img.Height) / _img.DpiY * 72 * 10) / 10;

                            _stamp = new Rectangle(_pageSize.Width - YHeight, y, _pageSize.Width, y + YWidth);

                        }

                        // The bytes of the whole picture, not of the slice, are stored in the
                        // annotation, while the slice is what is drawn.
                        AddAnnotation(hash, File.ReadAllBytes(picPath), annotSignedValue, stamper, signType, sm2, signId, _img, _stamp, i + 1);
                    }

                    PdfSignatureAppearance signatureAppearance = stamper.SignatureAppearance;

                    // The invisible signature field goes on page PageCount, the last page that
                    // receives a slice.
                    signatureAppearance.SetVisibleSignature(new Rectangle(0, 0, 0, 0), PageCount, signId);

                    signatureAppearance.Reason = "signed";
                    signatureAppearance.Location = "Location";

                    //0：沒有認證聲明 1：有認證聲明，不允許修改 2：有認證聲明，允許適度修改功能 3：有認證聲明，允許修改功能與註釋
                    signatureAppearance.CertificationLevel = PdfSignatureAppearance.NOT_CERTIFIED;

                    //签名方法
                    MakeSignature.SignDetached(signatureAppearance, signature, chain, null, null, null, 0, CryptoStandard.CMS);

                    // souceFile is rebound to the signed bytes, so the copy below writes the
                    // signed document, not the input, into outPutPdf.
                    souceFile = new MemoryTributary(_tempStream.ToArray());
                }
                else
                {
                    return false;
                }

                // Reached only on success: the signed bytes are copied into the caller's stream,
                // and then the intermediate stream is closed.
                souceFile.CopyTo(outPutPdf);
                souceFile.Close();
                souceFile.Dispose();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Places one seal on 1-based page pageIndex, with (x, y) as its lower-left corner and a
        /// size taken from the picture's DPI, then adds the invisible signature field on the same
        /// page. Any exception gives false.
        /// </summary>
        public static bool SignPDFSingle(MemoryTributary fs_pdf_source, ref MemoryTributary fs_pdf_out,
                         SignetsItem signet, AsymmetricKeyParameter priKey, string picPath, int height, int width, int x, int y,
                         int pageIndex, string pin, X509Certificate cer, IExternalSignature signature)
        {
            try
            {
                //权限章ID_AnnotationId
                string signId = System.Guid.NewGuid().ToString();

                List<X509Certificate> chain = new List<X509Certificate>();
                chain.Add(cer);

                var reader = new PdfReader(fs_pdf_source);

                var stamper = PdfStamper.CreateSignature(reader, fs_pdf_out, '\0', null, true);

                // For a rotated page, the picture is turned and picPath is rebound to the rotated
                // PNG, so the drawn image, the hash and the embedded annotation bytes all come
                // from that file. That folder lies under the user's roaming application-data
                // directory rather than TempPath, and it is created if missing.
                if (reader.GetPageN(pageIndex).GetAsNumber(PdfName.ROTATE) != null && reader.GetPageN(pageIndex).GetAsNumber(PdfName.ROTATE).FloatValue != 0)
                {
                    BitmapHelper _bitHelper = new BitmapHelper();
                    var _temp = _bitHelper.KiRotate(picPath, 360 - reader.GetPageN(pageIndex).GetAsNumber(PdfName.ROTATE).FloatValue, Color.Transparent);
                    string _fileDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\PRINERA\\ConvertBmp";
                    if (!System.IO.Directory.Exists(_fileDir))
                    {
                        System.IO.Directory.CreateDirectory(_fileDir);
                    }
                    picPath = _fileDir + "\\C" + System.Guid.NewGuid().ToString() + ".png";
                    _temp.Save(picPath);
                    _temp.Dispose();
                }
               

                var image = Image.GetInstance(picPath);

                var IMGWidth = 0f;
                var IMGHeight= 0f;
                // The /Rotate test is repeated here so that the point sizes are swapped for
                // rotated pages, as in the multi-page routines.
                if (reader.GetPageN(pageIndex).GetAsNumber(PdfName.ROTATE) != null && reader.GetPageN(pageIndex).GetAsNumber(PdfName.ROTATE).FloatValue != 0)
                {

                    IMGHeight = (float)Math.Ceiling((double)(image.Width) / image.DpiX * 72 * 10) / 10;
                    IMGWidth =  (float)Math.Ceiling((double)(image.Height) / image.DpiY * 72 * 10) / 10;
                }
                else
                {
                    IMGWidth = (float)Math.Ceiling((double)(image.Width) / image.DpiX * 72 * 10) / 10;
                    IMGHeight = (float)Math.Ceiling((double)(image.Height) / image.DpiY * 72 * 10) / 10;
                }

                var rect = new Rectangle(x, y, x + IMGWidth, y + IMGHeight);

                #region 注释章

                var sm2 = signet.CAType == "SM2";
                // Unlike the multi-page routines, IsTimesSign 2 also selects the second annotation
                // layout here.
                int signType = signet.IsTimesSign == 1 || signet.IsTimesSign == 2 ? 1 : 0;

                var annotHash = File.ReadAllBytes(picPath);
                var hash = GetAnnotHash(reader, sm2, annotHash);
                var annotSignedValue = GetAnnotSignedValue(sm2, signet.CorpName, signet.CreditCode, priKey, hash);
                AddAnnotation(hash, File.ReadAllBytes(picPath), annotSignedValue, stamper, signType, sm2, signId, image, rect, pageIndex);
                #endregion

                PdfSignatureAppearance signatureAppearance = stamper.SignatureAppearance;

                signatureAppearance.SetVisibleSignature(new Rectangle(0, 0, 0, 0), pageIndex, signId);

                signatureAppearance.Reason = "signed";
                signatureAppearance.Location = "Location";

                // The image is also set as the signature graphic, but the field is zero-sized, so
                // it is not shown.
                signatureAppearance.SignatureGraphic = image;

                //0：沒有認證聲明 1：有認證聲明，不允許修改 2：有認證聲明，允許適度修改功能 3：有認證聲明，允許修改功能與註釋
                signatureAppearance.CertificationLevel = PdfSignatureAppearance.NOT_CERTIFIED;

                signatureAppearance.SignatureRenderingMode = PdfSignatureAppearance.RenderingMode.GRAPHIC;//签名为图片

                //签名方法
                MakeSignature.SignDetached(signatureAppearance, signature, chain, null, null, null, 0, CryptoStandard.CMS);

                fs_pdf_source = new MemoryTributary(fs_pdf_out.ToArray());
                fs_pdf_out = new MemoryTributary(fs_pdf_source.ToArray());
                fs_pdf_source.Close();
                fs_pdf_source.Dispose();

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Adds no seal annotation. The picture becomes the visible appearance of a signature field
        /// whose placement is fixed: 100 by 100 points with its corner at (10, 10), always on the
        /// last page.
        /// </summary>
        public static bool SignPDFQRCode(MemoryTributary fs_pdf_source, ref MemoryTributary fs_pdf_out, string picPath, int height, int width, int x, int y,
                    int pageIndex, string pin, X509Certificate cer, IExternalSignature signature)
        {
            try
            {
                List<X509Certificate> chain = new List<X509Certificate>();
                chain.Add(cer);

                var image = Image.GetInstance(picPath);

                image.SetAbsolutePosition(0, 0);

                var IMGWidth = (float)Math.Ceiling((double)(image.Width) / image.DpiX * 72 * 10) / 10;
                var IMGHeight = (float)Math.Ceiling((double)(image.Height) / image.DpiY * 72 * 10) / 10;


                var reader = new PdfReader(fs_pdf_source);

                var stamper = PdfStamper.CreateSignature(reader, fs_pdf_out, '\0', null, true);

                var rect = new Rectangle(10, 10, 110, 110);

                image.ScaleAbsolute(100, 100);

                PdfSignatureAppearance signatureAppearance = stamper.SignatureAppearance;

                // A fresh GUID suffix gives each call a new, uniquely named field, so several such
                // signatures can coexist in one document.
                signatureAppearance.SetVisibleSignature(rect, reader.NumberOfPages, "PRINERA_QRCode_" + System.Guid.NewGuid().ToString());

                signatureAppearance.Reason = "QRCode";
                signatureAppearance.Location = "QRCode";

                signatureAppearance.SignatureGraphic = image;

                //0：沒有認證聲明 1：有認證聲明，不允許修改 2：有認證聲明，允許適度修改功能 3：有認證聲明，允許修改功能與註釋
                signatureAppearance.CertificationLevel = PdfSignatureAppearance.NOT_CERTIFIED;

                signatureAppearance.SignatureRenderingMode = PdfSignatureAppearance.RenderingMode.GRAPHIC;//签名为图片

                //签名方法
                MakeSignature.SignDetached(signatureAppearance, signature, chain, null, null, null, 0, CryptoStandard.CMS);

                fs_pdf_source = new MemoryTributary(fs_pdf_out.ToArray());
                fs_pdf_out = new MemoryTributary(fs_pdf_source.ToArray());
                fs_pdf_source.Close();
                fs_pdf_source.Dispose();

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        //签章获取年章信息
        private static byte[] GetAnnotSignedValue(bool sm2, string corpName, string corpTaxNO, AsymmetricKeyParameter priKey, byte[] annotHash)
        {
            // A null key means the local-seal path from BuildParameter, where signing goes through
            // SignatureAnnotation. It uses SignControl's callback when both company name and
            // number are empty, otherwise the name and number, and in both cases SM3withSM2. With
            // a key, SM2 seals sign with SM3withSM2 and every other seal with SHA256withRSA.
            if (priKey == null)
            {
                var signature = string.IsNullOrEmpty(corpName) && string.IsNullOrEmpty(corpTaxNO) ? new SignatureAnnotation(SignControl.SignCallBackEvent) : new SignatureAnnotation(corpName, corpTaxNO);

                return signature.Sign(annotHash, "SM3withSM2");
            }
            else if (sm2)
            {
                var signature = new SignatureAnnotation(priKey);

                return signature.Sign(annotHash, "SM3withSM2");
            }
            else
            {
                var signature = new SignatureAnnotation(priKey);

                return signature.Sign(annotHash, "SHA256withRSA");
            }
        }

        //签章获取pdf hash信息
        private static byte[] GetAnnotHash(PdfReader reader, bool sm2, byte[] image)
        {
            // The digest must agree with the signature algorithm chosen in GetAnnotSignedValue:
            // SM3 for SM2 seals and SHA-256 otherwise. HashPDFDoc10 derives the value from the
            // reader's document and the picture bytes.
            if (sm2)
            {
                return HashPDFDoc10.GetHashByte(reader, image, new PRINERAMessageDigest(new SM3Digest()));
            }
            else
            {
                return HashPDFDoc10.GetHashByte(reader, image, new PRINERAMessageDigest(new Sha256Digest()));
            }
        }

        //添加年章注释信息
        private static void AddAnnotation(byte[] annotHash, byte[] imgByte, byte[] annotSignedValue, PdfStamper stamper, int signType, bool sm2,
            string signId, Image image, Rectangle rectangle, int page)
        {
            // The image is scaled to fill the annotation rectangle and drawn at the origin of its
            // appearance, so any size a caller set beforehand is overridden.
            image.ScaleAbsolute(rectangle.Width, rectangle.Height);
            image.SetAbsolutePosition(0, 0);

            var annot = new PdfAnnotation(stamper.Writer, rectangle);
            // signType 0 always labels the hash as SM3 and marks the annotation with
            // Sign_Type_JIMIJI. Otherwise the hash label follows sm2 and the sign type is
            // Sign_Type_TIMES. In every case the hash and the signed value are stored as separate
            // indirect streams.
            if (signType == 0)
            {
                var hashStream = stamper.Writer.AddToBody(new PdfStream(annotHash));

                annot.Put(ESealName.NEWHASH, hashStream.IndirectReference);
                annot.Put(ESealName.HASH_TYPE, ESealName.HASH_TYPE_SM3);

                var sigStream = stamper.Writer.AddToBody(new PdfStream(annotSignedValue));
                annot.Put(ESealName.SIG_MSG, sigStream.IndirectReference);

                annot.Put(ESealName.SignType, ESealName.Sign_Type_JIMIJI);
            }
            else
            {
                if (sm2)
                {
                    var hashStream1 = stamper.Writer.AddToBody(new PdfStream(annotHash));

                    annot.Put(ESealName.NEWHASH, hashStream1.IndirectReference);
                    annot.Put(ESealName.HASH_TYPE, ESealName.HASH_TYPE_SM3);

                    var sigStream1 = stamper.Writer.AddToBody(new PdfStream(annotSignedValue));
                    annot.Put(ESealName.SIG_MSG, sigStream1.IndirectReference);

                }
                else
                {
                    var hashStream2 = stamper.Writer.AddToBody(new PdfStream(annotHash));

                    annot.Put(ESealName.NEWHASH, hashStream2.IndirectReference);
                    annot.Put(ESealName.HASH_TYPE, ESealName.HASH_TYPE_SHA256);

                    var sigStream2 = stamper.Writer.AddToBody(new PdfStream(annotSignedValue));
                    annot.Put(ESealName.SIG_MSG, sigStream2.IndirectReference);
                }

                annot.Put(ESealName.SignType, ESealName.Sign_Type_TIMES);

            }
            // The picture bytes are embedded as a stream of their own, next to a fresh random
            // annotation Id, the shared signId and the current local time.
            var imgStream = stamper.Writer.AddToBody(new PdfStream(imgByte));
            annot.Put(ESealName.AnnotImg, imgStream.IndirectReference);

            annot.Put(PdfName.TYPE, PdfName.ANNOT);

            annot.Put(ESealName.Id, new PdfString(System.Guid.NewGuid().ToString()));//注释ID

            annot.Put(PdfName.SUBTYPE, ESealName.SEAL);

            annot.Put(ESealName.SignId, new PdfString(signId));

            annot.Put(ESealName.AnnotAddTime, new PdfDate(DateTime.Now));

            // The visible appearance is the scaled image in a form the size of the rectangle;
            // FLAGS_PRINT makes the seal print with the page.
            var appearance = PdfAppearance.CreateAppearance(stamper.Writer, rectangle.Width, rectangle.Height);
            appearance.AddImage(image);
            annot.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, appearance);

            annot.Flags = PdfAnnotation.FLAGS_PRINT;

            stamper.AddAnnotation(annot, page);
        }

        /// <summary>
        /// Writes a watermarked copy beside the source under a random .pdf name and reports its
        /// path; the source file is left unchanged. A path without a backslash makes the first
        /// Substring throw, which gives false and an empty path.
        /// </summary>
        public static bool SetWaterMark(string filePath, string wText, out string outfilePath)
        {
            PdfReader pdfReader = null;
            PdfStamper pdfStamper = null;
            FileStream fileStream = null;
            try
            {
                // For example, C:\docs\a.pdf gives filefolder \a.pdf and dir C:\docs, so the copy
                // is written as C:\docs\<GUID>.pdf.
                string filefolder = filePath.Substring(filePath.LastIndexOf("\\"));
                string dir = filePath.Substring(0, filePath.Length - filefolder.Length);

                //设置存储路径
                string savePath = dir + "\\" + System.Guid.NewGuid().ToString() + ".pdf";

                //提取要加水印的PDF文件
                pdfReader = new PdfReader(filePath);

                //准备加水印的PDF文件流
                fileStream = new FileStream(savePath, FileMode.Create);

                //准备文档，从源文档和参数中提取pdf
                pdfStamper = new PdfStamper(pdfReader, fileStream);
                // The loop runs pages 1 to NumberOfPages. The size of page 1 only is used for
                // every page, so pages of other sizes get the text at page 1's centre offsets.
                int iTotalPage = pdfReader.NumberOfPages + 1; //总页数

                Rectangle pagSize = pdfReader.GetPageSize(1);

                float pageWidth = pagSize.Width;
                float pageHeight = pagSize.Height;

                // The font path below is relative, so it resolves against the process's current
                // working directory.
                PdfContentByte content;
                //设置字体和字体大小
                BaseFont baseFont = BaseFont.CreateFont("font\\STSONG.TTF", BaseFont.IDENTITY_H, true);
                //透明度设置
                PdfGState gState = new PdfGState();

                //iText框架可对PDF的每页进行循环修改
                for (int pageCount = 1; pageCount < iTotalPage; pageCount++)
                {
                    //水印在前面显示GetOverContent,在下面显示GetUnderContent
                    content = pdfStamper.GetOverContent(pageCount);
                    // The graphics state gives the text 30 percent fill opacity over the page
                    // content.
                    gState.FillOpacity = 0.3f;
                    content.SetGState(gState);

                    content.BeginText();
                    content.SetColorFill(BaseColor.BLACK);
                    content.SetFontAndSize(baseFont, 48);

                    content.SetTextMatrix(0, 0);

                    // The text is 48-point black, centred at (width/2 - 10, height/2 - 50) and
                    // rotated 55 degrees; on a 595 by 842 page that point is (287.5, 371).
                    content.ShowTextAligned( PdfContentByte.ALIGN_CENTER, wText,pageWidth/2-10, pageHeight/2-50, 55);
                    content.EndText();
                }



                outfilePath = savePath;
                return true;
            }
            catch (Exception)
            {
                outfilePath = "";
                return false;
            }
            finally
            {
                // The stamper is closed first, because closing it writes the finished document to
                // the file stream; the reader and the stream are closed after it.
                if (pdfStamper != null)
                {
                    pdfStamper.Close();
                }

                if (pdfReader != null)
                {
                    pdfReader.Close();
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Applies the same watermark as the path-based overload, but reads from a stream and
        /// writes to TempPath\TempFile\&lt;GUID&gt;.bin, creating that folder, with the font taken
        /// from TempPath\font. The temporary file is not deleted here, because CloudSignPDF reads
        /// it back.
        /// </summary>
        public static bool SetWaterMark(MemoryTributary ms, out string outFile, string wText, string TempPath)
        {
            PdfReader pdfReader = null;
            PdfStamper pdfStamper = null;
            FileStream fileStream = null;
            try
            {
             

                //设置存储路径
                Directory.CreateDirectory(TempPath + "\\TempFile");
                string savePath = TempPath + "\\TempFile\\" + System.Guid.NewGuid().ToString() + ".bin";

                //提取要加水印的PDF文件
                pdfReader = new PdfReader(ms);

                //准备加水印的PDF文件流
                fileStream = new FileStream(savePath, FileMode.Create);

                //准备文档，从源文档和参数中提取pdf
                pdfStamper = new PdfStamper(pdfReader, fileStream);
                // The loop below stops when pageCount reaches this value, so it covers pages 1 to
                // NumberOfPages.
                int iTotalPage = pdfReader.NumberOfPages + 1; //总页数

                Rectangle pagSize = pdfReader.GetPageSize(1);

                float pageWidth = pagSize.Width;
                float pageHeight = pagSize.Height;

                PdfContentByte content;
                //设置字体和字体大小
                BaseFont baseFont = BaseFont.CreateFont(TempPath + "\\font\\STSONG.TTF", BaseFont.IDENTITY_H, true);
                //透明度设置
                PdfGState gState = new PdfGState();

                //iText框架可对PDF的每页进行循环修改
                for (int pageCount = 1; pageCount != iTotalPage; pageCount++)
                {
                    //水印在前面显示GetOverContent,在下面显示GetUnderContent
                    content = pdfStamper.GetOverContent(pageCount);
                    gState.FillOpacity = 0.3f;
                    content.SetGState(gState);

                    content.BeginText();
                    content.SetColorFill(BaseColor.BLACK);
                    content.SetFontAndSize(baseFont, 48);

                    content.SetTextMatrix(0, 0);

                    content.ShowTextAligned(PdfContentByte.ALIGN_CENTER, wText, pageWidth / 2 - 10, pageHeight / 2 - 50, 55);
                    content.EndText();
                }



                outFile = savePath;
                return true;
            }
            catch (Exception)
            {
                outFile = string.Empty;
                return false;
            }
            finally
            {
                if (pdfStamper != null)
                {
                    pdfStamper.Close();
                }

                if (pdfReader != null)
                {
                    pdfReader.Close();
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }


        /// <summary>
        /// Creates a fresh key pair with the BouncyCastle generator named by algorithm and returns
        /// a Base64 DER PKCS#10 request for it; the pair and the subject DN string come back
        /// through the out parameters. algorithm must suit CAType: EC for SM2 and RSA otherwise, as
        /// BuildParameter passes.
        /// </summary>
        public static string GenerateP10(SignetsItem _signet,out string dn,out AsymmetricCipherKeyPair p,string algorithm)
        {
            var gen = GeneratorUtilities.GetKeyPairGenerator(algorithm);
            string sa = string.Empty;//签名算法
            switch (_signet.CAType)
            {
                case "SM2":
                    // SM2 keys are generated on the curve named by this object identifier, and sa
                    // holds the identifier of the algorithm that signs the request.
                    var msm2 = new ECKeyGenerationParameters(new DerObjectIdentifier("1.2.156.10197.1.301"), new SecureRandom());
                    gen.Init(msm2);
                    sa = "1.2.156.10197.1.501";
                    break;
                case "RSA":
                default:
                    // RSA keys use public exponent 0x10001, a 2048-bit modulus and prime certainty
                    // 25; the request is signed with SHA256withRSA.
                    var mRsa = new RsaKeyGenerationParameters(Org.BouncyCastle.Math.BigInteger.ValueOf(0x10001), new SecureRandom(), 2048, 25);
                    gen.Init(mRsa);
                    sa = "SHA256withRSA";
                    break;
            }
            var pair = gen.GenerateKeyPair();

            // Subject: country fixed as CN, O the company name, OU the credit code followed by the
            // key serial in parentheses, L the region with commas removed (a comma separates
            // components in the DN string), and CN the seal name. The RDN order comes from the
            // Hashtable's key enumeration, which need not follow the Add order.
            IDictionary attrs = new Hashtable();
            attrs.Add(X509Name.C, "CN");//国家  
            attrs.Add(X509Name.O, _signet.CorpName);//公司  
            attrs.Add(X509Name.OU, _signet.CreditCode+"("+_signet.KeySn+")");//部门  
            attrs.Add(X509Name.L, _signet.RegionName.Replace(",",""));//地点  
            attrs.Add(X509Name.CN, _signet.SignetName);//名字  
            IList order = new ArrayList(attrs.Keys);
            X509Name subject = new X509Name(order, attrs);
            // The request is signed with the new private key, which proves possession of the key
            // whose public part it carries; no extra attributes are included.
            var request = new Org.BouncyCastle.Pkcs.Pkcs10CertificationRequest(sa, subject, pair.Public, null, pair.Private);
            var der = request.GetEncoded();
            string base64 = Convert.ToBase64String(der);
            dn = subject.ToString();
            p = pair;
            return base64;
        }

        /// <summary>
        /// Posts strPost as a UTF-8 URL-encoded form body, with trailing '&amp;' characters
        /// trimmed, and returns the response text. A null or empty strPost sends no body. Any
        /// failure, including a non-success HTTP status, yields an empty string.
        /// </summary>
        public static string postMessage(string strUrl, string strPost)
        {
            try
            {
                ///HttpWebRequest 继承自 WebRequest  
                CookieContainer _cookie = new CookieContainer();
                System.Net.HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(strUrl);
                webRequest.Method = "Post"; //提交方式  
                webRequest.Accept = "*/*";
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.Referer = strUrl;
                Console.WriteLine(strUrl);
                webRequest.CookieContainer = _cookie;
                if (!string.IsNullOrEmpty(strPost))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(strPost.TrimEnd(new char[] { '&' }));
                    webRequest.ContentLength = bytes.Length;
                    //把参数数据写入请求数据流  
                    using (Stream stream = webRequest.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Close();
                    }
                }

                //获得响应流  
                string retString = "";
                using (System.Net.HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                {
                    // Cookies from the container are copied onto the response object, which is
                    // disposed right after, so they do not outlive this call.
                    _cookie = webRequest.CookieContainer;
                    response.Cookies = _cookie.GetCookies(new Uri(strUrl));

                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        retString = reader.ReadToEnd();
                    }

                    response.Close();
                }
                return retString;//读取数据 
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike postMessage, exceptions from the request or the response reach the caller. Keys
        /// and values are escaped with Uri.EscapeDataString and joined with '&amp;'; for example, a
        /// = "1 2" and b = "x" become a=1%202&amp;b=x.
        /// </summary>
        public static string Post(string url,Dictionary<string,string> dic)
        {
            string result = "";
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";

            #region 添加Post 参数
            StringBuilder builder = new StringBuilder();
            int i = 0;
            foreach (var item in dic)
            {
                if (i > 0)
                    builder.Append("&");
                builder.AppendFormat("{0}={1}", Uri.EscapeDataString(item.Key), Uri.EscapeDataString(item.Value));
                i++;
            }
            byte[] data = Encoding.UTF8.GetBytes(builder.ToString());
            req.ContentLength = data.Length;
            using (Stream reqStream = req.GetRequestStream())
            {
                reqStream.Write(data, 0, data.Length);
                reqStream.Close();
            }
            #endregion
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
            Stream stream = resp.GetResponseStream();
            //获取响应内容
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                result = reader.ReadToEnd();
            }
            return result;
        }

        /// <summary>
        /// 构建发送至在线签名服务器参数
        /// </summary>
        /// <param name="_signet"></param>
        /// <returns></returns>
        public static  string BuildParameter(SignetsItem _signet,APIUserInfo user,out IExternalSignature sig,out AsymmetricKeyParameter priKey)
        {
           
            // Local seals (IsTimesSign 0) get a ServerSignature for SM2 with SM3, keyed by company
            // name and credit code, with no private key and no JSON. Every other value generates a
            // new key pair on each call, so a certificate requested with this JSON matches only
            // the priKey returned by the same call.
            AsymmetricCipherKeyPair pair = null;
            if (_signet.IsTimesSign == 0)//本地签章
            {
                sig = new ServerSignature("SM2", "SM3", _signet.CorpName, _signet.CreditCode);
                priKey = null;
                return null;
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            string dn = string.Empty;
            string method = string.Empty;
            string Algorithm = string.Empty;
            // Key algorithm and digest name are paired: SM2 seals use EC keys with SM3, and
            // anything else uses RSA with SHA256. The digest name is what PrivateKeySignature uses
            // for the PDF signature.
            switch (_signet.CAType)
            {
                case "SM2":
                    Algorithm = "EC";
                    method = "SM3";
                    break;
                case "RSA":
                default:
                    Algorithm = "RSA";
                    method = "SHA256";//2048 RSA用SHA256
                    break;
            }
            var p10 = GenerateP10(_signet,out dn,out pair, Algorithm);
            priKey = pair.Private;
            // The dictionary serialises as a flat JSON object of strings. email, postcode and
            // address are sent empty, and the user's ID number and phone fill both the holder's
            // and the transactor's fields.
            dic.Add("dn", dn);//自定义标识
            dic.Add("userType", "1");//用户类型
            dic.Add("name", _signet.CorpName);//营业执照机组组织名称
            dic.Add("credentialType", "1");//业务指定证证件类型 法定代表人身份证 
            dic.Add("credentialId", user.IDCard);
            dic.Add("phone", user.Phone);
            dic.Add("email", "");
            dic.Add("postcode", "");
            dic.Add("address", "");
            dic.Add("registerAddress", _signet.RegionName.Replace(",", ""));
            dic.Add("contactAddress", _signet.RegionName.Replace(",", ""));
            dic.Add("transactorName", user.Name);
            dic.Add("transactorPhone", user.Phone);
            dic.Add("transactorAddress", _signet.RegionName.Replace(",", ""));
            dic.Add("transactorCredentialType", "1");
            dic.Add("transactorCredentailId", user.IDCard);
            dic.Add("eventName", "合同");
            dic.Add("description", "合同签署");
            dic.Add("p10String", p10);
            // sig signs with the same private key returned in priKey, so the PDF signature and the
            // annotation signature both come from this one key.
            sig = new PrivateKeySignature(pair.Private, method);
            return JsonConvert.SerializeObject(dic);

        }

        /// <summary>
        /// Streams a file as a single multipart/form-data part and returns folderName from the
        /// server's JSON reply. It returns an empty string when msg is not the exact success text
        /// or when anything inside the try fails. Errors opening the file or parsing the address
        /// occur before the try and reach the caller.
        /// </summary>
        public static string UploadFile(string address, string fileNamePath, String saveName,string fileDPWD)
        {
            FileStream fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(fs);
            // The boundary is ten dashes followed by the current tick count in hex; the trailer
            // bytes close it with the final -- marker.
            string strBoundary = "----------" + DateTime.Now.Ticks.ToString("x");
            byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + strBoundary + "--\r\n");
            StringBuilder sb = new StringBuilder();
            sb.Append("--");
            sb.Append(strBoundary);
            sb.Append("\r\n");
            sb.Append("Content-Disposition: form-data; name=\"");
            sb.Append("file");
            sb.Append("\"; filename=\"");
            sb.Append(saveName);
            sb.Append("\"; fileDPWD=\"");
            sb.Append(fileDPWD);
            sb.Append("\";");
            sb.Append("\r\n");
            sb.Append("Content-Type: ");
            sb.Append("application/octet-stream");
            sb.Append("\r\n");
            sb.Append("\r\n");
            string strvalues = sb.ToString();
            byte[] bytevalues = Encoding.UTF8.GetBytes(strvalues);
            Uri uri = new Uri(address);
            HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(uri);
            webrequest.Method = "POST";
            // With write buffering off, ContentLength must be exact before writing: the file
            // length plus the header bytes plus the closing boundary bytes.
            webrequest.AllowWriteStreamBuffering = false;
            webrequest.Timeout = 300 * 1000;
            webrequest.ContentType = "multipart/form-data; boundary=" + strBoundary;
            Stream stream = null;
            long length = fs.Length + bytevalues.Length + boundaryBytes.Length;
            webrequest.ContentLength = length;
            try
            {
                int bufferSize = 1024 * 4;
                byte[] buffer = new byte[bufferSize];
                int size = r.Read(buffer, 0, bufferSize);
                stream = webrequest.GetRequestStream();
                stream.Write(bytevalues, 0, bytevalues.Length);
                while (size > 0)
                {
                    stream.Write(buffer, 0, size);
                    // DoEvents lets the Windows Forms message loop run between 4 KB chunks,
                    // keeping the UI responsive during a long upload, but other UI handlers can
                    // run inside this loop.
                    Application.DoEvents();
                    size = r.Read(buffer, 0, bufferSize);
                }
                stream.Write(boundaryBytes, 0, boundaryBytes.Length);
                stream.Close();
                WebResponse response = webrequest.GetResponse();
                Stream s = response.GetResponseStream();
                StreamReader sr = new StreamReader(s);
                // Only the first line of the reply is parsed as JSON.
                string sReturnString = sr.ReadLine();
                s.Close();
                sr.Close();
                response.Close();
                FileReturnInfo info = JsonConvert.DeserializeObject<FileReturnInfo>(sReturnString);
                if (info.msg == "上传成功")
                {
                    return info.folderName;
                }
                else
                {
                    return string.Empty;
                }
                
            }
            catch(Exception)
            {
                return  string.Empty;
            }
            finally
            {
                // The file and its reader are closed on every path through the try, including when
                // the reply is not the success text.
                fs.Close();
                r.Close();
                if (stream != null)
                    stream.Close();
            }
        }
    }
}
