// Stands in for the e-seal server's crypto: AES envelope, API-user HMAC, a CA in memory, per-corp keys and certificates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace ESealServer
{
    public class Crypto
    {
        private readonly SecureRandom _random = new SecureRandom();
        private readonly byte[] _aesKey;
        private readonly AsymmetricCipherKeyPair _ca;
        private readonly X509Name _caName = new X509Name("C=CN, O=ESeal Test CA, CN=ESeal Test CA");
        private readonly Dictionary<string, Tuple<AsymmetricCipherKeyPair, X509Certificate>> _corps = new Dictionary<string, Tuple<AsymmetricCipherKeyPair, X509Certificate>>();

        public Crypto(string aesKey, IEnumerable<JObject> seals)
        {
            _aesKey = Encoding.UTF8.GetBytes(aesKey);
            _ca = NewKey(false);
            foreach (var corp in seals.GroupBy(s => CorpId((string)s["CorpName"], (string)s["CreditCode"])))
            {
                var first = corp.First();
                var key = NewKey(corp.Any(s => (string)s["CAType"] == "SM2"));
                var subject = new X509Name(new ArrayList { X509Name.C, X509Name.O, X509Name.OU, X509Name.CN },
                    new ArrayList { "CN", (string)first["CorpName"], (string)first["CreditCode"], (string)first["CorpName"] });
                _corps[corp.Key] = Tuple.Create(key, Issue(subject, key.Public));
            }
        }

        public static string HmacHex(string password)
        {
            byte[] key = Encoding.UTF8.GetBytes(password);
            using (var hmac = new HMACSHA256(key))
            {
                return string.Concat(hmac.ComputeHash(key).Select(b => b.ToString("x2")));
            }
        }

        // AES/ECB/PKCS7 with the configured key.
        public byte[] Aes(bool encrypt, byte[] data)
        {
            IBufferedCipher cipher = CipherUtilities.GetCipher("AES/ECB/PKCS7PADDING");
            cipher.Init(encrypt, new KeyParameter(_aesKey));
            return cipher.DoFinal(data);
        }

        // Checks the P10's own signature and issues a certificate for its subject and key, signed by the CA.
        public string IssueFromP10(byte[] p10Der)
        {
            var p10 = new Pkcs10CertificationRequest(p10Der);
            if (!p10.Verify())
            {
                throw new ApplicationException("P10签名验证失败");
            }
            return Convert.ToBase64String(Issue(p10.GetCertificationRequestInfo().Subject, p10.GetPublicKey()).GetEncoded());
        }

        public string CorpCert(string corpName, string creditCode)
        {
            return Convert.ToBase64String(Corp(corpName, creditCode).Item2.GetEncoded());
        }

        // Signs the whole message with the corp's server-held key.
        public string Sign(string corpName, string creditCode, string algorithm, byte[] data)
        {
            ISigner signer = SignerUtilities.GetSigner(algorithm);
            signer.Init(true, Corp(corpName, creditCode).Item1.Private);
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        private Tuple<AsymmetricCipherKeyPair, X509Certificate> Corp(string corpName, string creditCode)
        {
            Tuple<AsymmetricCipherKeyPair, X509Certificate> corp;
            if (!_corps.TryGetValue(CorpId(corpName, creditCode), out corp))
            {
                throw new ApplicationException("未找到单位证书: " + corpName);
            }
            return corp;
        }

        private static string CorpId(string corpName, string creditCode)
        {
            return corpName + "|" + creditCode;
        }

        private AsymmetricCipherKeyPair NewKey(bool sm2)
        {
            IAsymmetricCipherKeyPairGenerator gen = GeneratorUtilities.GetKeyPairGenerator(sm2 ? "EC" : "RSA");
            if (sm2)
            {
                gen.Init(new ECKeyGenerationParameters(new DerObjectIdentifier("1.2.156.10197.1.301"), _random));
            }
            else
            {
                gen.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(0x10001), _random, 2048, 25));
            }
            return gen.GenerateKeyPair();
        }

        private X509Certificate Issue(X509Name subject, AsymmetricKeyParameter publicKey)
        {
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(new BigInteger(64, _random).Add(BigInteger.One));
            gen.SetIssuerDN(_caName);
            gen.SetSubjectDN(subject);
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(2));
            gen.SetPublicKey(publicKey);
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", _ca.Private, _random));
        }
    }
}
