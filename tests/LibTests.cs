using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using AYYESignSDK;
using CalneVelESignetSignPDFClient.API;
using CalneVelESignetSignPDFClient.Models.API.ESignet;
using iTextSharp.Prinera.Common;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

[Collection("env")]
public class LibTests
{
    private readonly TestEnv env;

    public LibTests(TestEnv env)
    {
        this.env = env;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void VerifyPdfChecksSignature(bool sm2)
    {
        byte[] signed = Sign(TestEnv.MinimalPdf(), sm2);
        VerifyPDFResult ok = new AYYESignSDKAPI().VerifyPDF(new MemoryTributary(signed));
        Assert.Equal(1, ok.SignetCount);
        Assert.True(ok.PDFSignetInfos[0].isVerify);
        Assert.Contains("CN=Test Signer", ok.PDFSignetInfos[0].SubjectDN);
        Assert.Equal("sig1", ok.PDFSignetInfos[0].SignetID);
        Assert.Equal(1, ok.PDFSignetInfos[0].SignPage);

        string text = Encoding.GetEncoding(28591).GetString(signed).Replace("50 50 re", "50 60 re");
        VerifyPDFResult bad = new AYYESignSDKAPI().VerifyPDF(new MemoryTributary(Encoding.GetEncoding(28591).GetBytes(text)));
        Assert.False(bad.PDFSignetInfos[0].isVerify);
    }

    [Fact]
    public void ClientGetCertRefusesWrongPassword()
    {
        var ret = new ESignetHelper().ClientGetCert(env.ServerUrl, "{}", 1001, "KS1001", "wrong", "False", "");
        Assert.NotEqual(ErrorCode.成功, ret.Code);
        Assert.Contains("密码错误", ret.Msg);
    }

    [Fact]
    public void TimesSignSuccessRefusesExhaustedCount()
    {
        Assert.Equal(env.ServerUrl, ConfigurationManager.AppSettings["ServerUrl"]);
        APIReturn ret = new ESignetHelper().TimesSignSuccess(5001, 1001, "KS1001", 1000);
        Assert.NotEqual(ErrorCode.成功, ret.Code);
        Assert.Contains("次数不足", ret.Msg);
    }

    private static byte[] Sign(byte[] pdf, bool sm2)
    {
        var random = new SecureRandom();
        IAsymmetricCipherKeyPairGenerator gen = GeneratorUtilities.GetKeyPairGenerator(sm2 ? "EC" : "RSA");
        if (sm2)
        {
            gen.Init(new ECKeyGenerationParameters(GMObjectIdentifiers.sm2p256v1, random));
        }
        else
        {
            gen.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(0x10001), random, 2048, 25));
        }
        AsymmetricCipherKeyPair pair = gen.GenerateKeyPair();
        var certGen = new X509V3CertificateGenerator();
        var name = new X509Name("CN=Test Signer, O=Test Corp");
        certGen.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
        certGen.SetIssuerDN(name);
        certGen.SetSubjectDN(name);
        certGen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
        certGen.SetNotAfter(DateTime.UtcNow.AddYears(1));
        certGen.SetPublicKey(pair.Public);
        X509Certificate cert = certGen.Generate(new Asn1SignatureFactory(sm2 ? "1.2.156.10197.1.501" : "SHA256WithRSA", pair.Private, random));

        var output = new MemoryTributary();
        PdfStamper stamper = PdfStamper.CreateSignature(new PdfReader(pdf), output, '\0', null, true);
        PdfSignatureAppearance appearance = stamper.SignatureAppearance;
        appearance.SetVisibleSignature(new Rectangle(100, 100, 200, 200), 1, "sig1");
        var signature = new PrivateKeySignature(pair.Private, sm2 ? "SM3" : "SHA256");
        MakeSignature.SignDetached(appearance, signature, new List<X509Certificate> { cert }, null, null, null, 0, CryptoStandard.CMS);
        return output.ToArray();
    }
}
