/*
 * Calls PDFAPIHelper against the server that the shared TestEnv fixture runs, and checks the
 * output with the SDK's VerifyPDF, PDFHelper.VerifyPdfAnnot and Pdfium text search. Each test
 * instance gets its own temporary folder, which is removed with its contents in Dispose. The
 * constructor makes that folder and writes the KS1001 seal image into it as seal.png. Signet
 * fetches seals fresh from the server. CloudSign signs a generated three-page PDF with fixed
 * placement arguments, so between tests only the mode, seal, password and watermark change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using AYYESignSDK;
using CalneVelESignetSignPDFClient.Models.API.ESignet;
using iTextSharp.Prinera.Common;
using iTextSharp.text.pdf.security;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using PdfiumViewer;
using Xunit;

// PDFAPIHelper's public calls.
[Collection("env")]
public class PdfApiTests : IDisposable
{
    /// <summary>
    /// The watermark text; the watermark test expects Pdfium to find it once on each page.
    /// </summary>
    private const string Mark = "机密文件";
    /// <summary>
    /// The password each seal takes; signing with these is expected to succeed, and Refused checks
    /// that a different one is turned away.
    /// </summary>
    private static readonly Dictionary<string, string> Passwords = new Dictionary<string, string> { ["KS1001"] = "111111", ["KS1002"] = "222222", ["KS1003"] = "333333" };
    private static readonly APIUserInfo User = new APIUserInfo { Name = "张三", Phone = TestEnv.AdminPhone, IDCard = "110101199001011234" };

    // Per CloudSignPDF mode: the pages where PDFHelper finds the seal, the page and rectangle VerifyPDF gives.
    private static readonly string[][] Expected =
    {
        new[] { "2", "2", "100,100,148,148" },
        new[] { "1,2,3", "1", "100,100,148,148" },
        new[] { "1,2,3", "1", "284.2,100,300,148" },
        new[] { "1,3", "1", "100,100,148,148" },
        new[] { "", "3", "10,10,110,110" }
    };

    private readonly TestEnv env;
    private readonly string dir = Path.Combine(Path.GetTempPath(), "pdfapi-" + Guid.NewGuid().ToString("N"));
    private readonly string seal;

    public PdfApiTests(TestEnv env)
    {
        this.env = env;
        seal = Path.Combine(Directory.CreateDirectory(dir).FullName, "seal.png");
        File.WriteAllBytes(seal, Convert.FromBase64String(Signet("KS1001").ImpressionBase64));
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    [Theory]
    [InlineData(0, "KS1001")]
    [InlineData(0, "KS1002")]
    [InlineData(1, "KS1001")]
    [InlineData(1, "KS1002")]
    [InlineData(2, "KS1001")]
    [InlineData(2, "KS1002")]
    [InlineData(3, "KS1001")]
    [InlineData(3, "KS1002")]
    [InlineData(4, "KS1001")]
    [InlineData(4, "KS1002")]
    public void CloudSignPDFSignsInEachMode(int mode, string keySn)
    {
        SignetsItem signet = Signet(keySn);
        SignPDFResult rt = CloudSign(signet, Passwords[keySn], mode, false, out byte[] pdf);
        Assert.True(rt.Result, rt.Message);
        // Exactly one signature is expected in every mode, even where the seal annotation shows on
        // up to three pages; its page is the second column of Expected.
        PDFSignetInfo info = Assert.Single(new AYYESignSDKAPI().VerifyPDF(new MemoryStream(pdf)).PDFSignetInfos);
        Assert.True(info.isVerify);
        Assert.Contains("O=" + signet.CorpName, info.SubjectDN);
        Assert.Equal(Expected[mode][1], info.SignPage.ToString());
        // The rectangle prints with at most one decimal, so 284.2 stays as it is and 100.0 prints
        // as 100.
        Assert.Equal(Expected[mode][2], string.Join(",", info.Rect.Select(v => v.ToString("0.#"))));
        // The probe point lies inside the expected rectangle: x 295 falls within 284.2 to 300 for
        // mode 2, x 110 within 100 to 148 for modes 0, 1 and 3, and y 110 within 100 to 148 for
        // all of these.
        float x = mode == 2 ? 295 : 110;
        Assert.Equal(Expected[mode][0], string.Join(",", Enumerable.Range(1, 3).Where(p => PDFHelper.VerifyPdfAnnot(new MemoryTributary(pdf), p, x, 110) != null)));
    }

    [Fact]
    public void CloudSignPDFUsesAssignedSealOnlyWithinItsGrant()
    {
        // The same SignetsItem object is edited and passed again, so the AssignCount and
        // AssignEndTime changes below are what CloudSignPDF sees, with no new fetch from the
        // server.
        SignetsItem signet = Signet("KS1003");
        Assert.True(CloudSign(signet, Passwords["KS1003"], 0, false, out _).Result);
        Assert.Equal("2", signet.AssignCount);
        // A signing that signs nothing (a mode with no case) uses none of the grant.
        Assert.False(CloudSign(signet, Passwords["KS1003"], 5, false, out _).Result);
        Assert.Equal("2", signet.AssignCount);
        // A grant count of "0", and below an end date of yesterday in yyyy-MM-dd form, are each
        // refused with the same message.
        signet.AssignCount = "0";
        Refused(CloudSign(signet, Passwords["KS1003"], 0, false, out _), "授权次数或者日期无效");
        signet.AssignCount = "2";
        signet.AssignEndTime = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
        Refused(CloudSign(signet, Passwords["KS1003"], 0, false, out _), "授权次数或者日期无效");
        // With no end date, only a non-empty message is required, not a particular result.
        signet.AssignEndTime = "";
        Assert.NotEmpty(CloudSign(signet, Passwords["KS1003"], 0, false, out _).Message);
        Refused(CloudSign(Signet("KS1001"), "000000", 0, false, out _), "印章密码错误");
    }

    // 0: SetWaterMark(file) reads font\STSONG.TTF from the current directory; 1: SetWaterMark(stream) reads
    // TempPath\font\STSONG.TTF; 2: CloudSignPDF with a watermark.
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void WatermarkTextIsOnEveryPage(int how)
    {
        Directory.CreateDirectory(Path.Combine(dir, "font"));
        // The font is copied from a Linux font file into the font folder under dir, where both
        // SetWaterMark forms look for STSONG.TTF.
        File.Copy("/usr/share/fonts/truetype/arphic-gbsn00lp/gbsn00lp.ttf", Path.Combine(dir, "font", "STSONG.TTF"));
        string output = Path.Combine(dir, "signed.pdf");
        if (how == 0)
        {
            File.WriteAllBytes(Path.Combine(dir, "in.pdf"), TestEnv.MinimalPdf(3));
            string cwd = Environment.CurrentDirectory;
            // The current directory is switched to dir so that the relative font path resolves;
            // finally restores it, so a failing call leaves later tests unaffected.
            Environment.CurrentDirectory = dir;
            try
            {
                Assert.True(PDFAPIHelper.SetWaterMark(dir + "\\in.pdf", Mark, out output));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }
        else if (how == 1)
        {
            Assert.True(PDFAPIHelper.SetWaterMark(new MemoryTributary(TestEnv.MinimalPdf(3)), out output, Mark, dir));
        }
        else
        {
            // The signed output must still verify with the watermark in it before its pages are
            // searched.
            Assert.True(CloudSign(Signet("KS1002"), "222222", 0, true, out byte[] pdf).Result);
            Assert.True(new AYYESignSDKAPI().VerifyPDF(new MemoryStream(pdf)).PDFSignetInfos.Single().isVerify);
            File.WriteAllBytes(output, pdf);
        }
        using (PdfDocument doc = PdfDocument.Load(output))
        {
            // Pdfium numbers pages from 0, so { 0, 1, 2 } means one match on each of the three
            // pages and no page with two.
            Assert.Equal(new[] { 0, 1, 2 }, doc.Search(Mark, false, false).Select(m => m.Page));
        }
    }

    [Theory]
    [InlineData("KS1001", "SHA256withRSA")]
    [InlineData("KS1003", "SM3withSM2")]
    [InlineData("KS1002", null)]
    public void BuildParameterMakesP10ForSealKey(string keySn, string algorithm)
    {
        SignetsItem signet = Signet(keySn);
        string json = PDFAPIHelper.BuildParameter(signet, User, out IExternalSignature sig, out AsymmetricKeyParameter key);
        if (algorithm == null)
        {
            // IsTimesSign 0: the server holds the key.
            Assert.Null(json);
            Assert.Null(key);
            Assert.IsType<ServerSignature>(sig);
            return;
        }
        JObject request = JObject.Parse(json);
        // The P10 arrives base64-encoded in p10String; its own signature must check, and its
        // subject must equal the dn field.
        var p10 = new Pkcs10CertificationRequest(Convert.FromBase64String((string)request["p10String"]));
        Assert.True(p10.Verify());
        Assert.Equal((string)request["dn"], p10.GetCertificationRequestInfo().Subject.ToString());
        Assert.Contains("O=" + signet.CorpName, (string)request["dn"]);
        // sig must sign with the private key that belongs to the P10's public key, under that
        // seal's algorithm: RSA for KS1001, SM2 with SM3 for KS1003.
        byte[] data = Encoding.UTF8.GetBytes("data");
        ISigner verifier = SignerUtilities.GetSigner(algorithm);
        verifier.Init(false, p10.GetPublicKey());
        verifier.BlockUpdate(data, 0, data.Length);
        Assert.True(verifier.VerifySignature(sig.Sign(data)));
        Assert.NotNull(key);
    }

    [Fact]
    public void PostAndPostMessageReachTheServer()
    {
        string url = env.ServerUrl + "/eseal/getSignetInfo";
        JObject reply = JObject.Parse(PDFAPIHelper.Post(url, new Dictionary<string, string> { ["keySn"] = "KS1002", ["clientId"] = TestEnv.ClientId }));
        Assert.Equal("测试集团公章", (string)reply["data"]["SignetName"]);
        // A value is sent whole, '&' and '=' included.
        reply = JObject.Parse(PDFAPIHelper.Post(url, new Dictionary<string, string> { ["keySn"] = "KS1002", ["clientId"] = TestEnv.ClientId + "&keySn=KS1001" }));
        // The server's refusal echoes the client id, so finding it whole there shows that the
        // added keySn did not become a second field.
        Assert.Contains(TestEnv.ClientId + "&keySn=KS1001", (string)reply["msg"]);
        reply = JObject.Parse(PDFAPIHelper.postMessage(url, "keySn=KS1001&clientId=" + TestEnv.ClientId + "&"));
        Assert.Equal("测试公司合同专用章", (string)reply["data"]["SignetName"]);
        // A reply longer than 1 KB of Chinese text (the refusal repeats the client id) is read whole.
        string name = "x" + new string('印', 400);
        Assert.Contains(name, PDFAPIHelper.postMessage(url, "keySn=KS1001&clientId=" + Uri.EscapeDataString(name)));
        // Nothing listens on port 1; the failed connection yields an empty string instead of an
        // exception.
        Assert.Equal("", PDFAPIHelper.postMessage("http://127.0.0.1:1/", "a=b"));
    }

    [Fact]
    public void UploadFileStoresTheFileOnTheServer()
    {
        string file = Path.Combine(dir, "in.pdf");
        File.WriteAllBytes(file, TestEnv.MinimalPdf());
        // UploadFile returns the folder the server stored the file under, and the file is served
        // back byte for byte at /files/folder/name.
        string folder = PDFAPIHelper.UploadFile(env.ServerUrl + "/eseal/upload", file, "合同.pdf", "pwd");
        Assert.Equal(File.ReadAllBytes(file), new WebClient().DownloadData(env.ServerUrl + "/files/" + folder + "/合同.pdf"));
        Assert.Equal("", PDFAPIHelper.UploadFile(env.ServerUrl + "/eseal/upload", file, "", "pwd"));
    }

    private SignetsItem Signet(string keySn)
    {
        // Fetches every seal for the admin phone; Single fails the test when the serial is absent
        // or listed twice.
        return PDFHelper.GetSignets(env.ServerUrl, TestEnv.AdminPhone, TestEnv.ClientId).Signets.Single(s => s.KeySn == keySn);
    }

    // Signs a 3-page PDF with the seal at (100, 100): page 2 (single), pages 1-3 (range), 1 and 3 (chosen).
    private SignPDFResult CloudSign(SignetsItem signet, string password, int mode, bool watermark, out byte[] pdf)
    {
        var output = new MemoryTributary();
        // output is passed by ref and read only after the call, so a stream that CloudSignPDF puts
        // in its place is the one returned.
        SignPDFResult rt = PDFAPIHelper.CloudSignPDF(new MemoryTributary(TestEnv.MinimalPdf(3)), ref output, seal, 0, 0, 100, 100, mode, new[] { 1, 3 }, 2, 3,
            watermark, Mark, "", "", signet, User, password, env.ServerUrl, dir, null, null);
        pdf = output.ToArray();
        return rt;
    }

    private static void Refused(SignPDFResult rt, string message)
    {
        Assert.False(rt.Result);
        Assert.Contains(message, rt.Message);
    }
}
