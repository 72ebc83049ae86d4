// Stands in for the UKey hardware and its vendors' driver libraries: a soft token kept in a folder.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace UKey
{
    public class SoftToken
    {
        private readonly string folder;

        private SoftToken(string folder)
        {
            this.folder = folder;
            SerialNumber = File.ReadAllText(Path.Combine(folder, "serial.txt")).Trim();
        }

        public static string DefaultFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UKEY_DIR");
                if (!string.IsNullOrEmpty(dir))
                {
                    return dir;
                }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ukey");
            }
        }

        public string SerialNumber { get; }

        /// <summary>
        /// Detecting the token here means only finding serial.txt in DefaultFolder, which is
        /// UKEY_DIR when it is set and otherwise .ukey under the user profile; when the file is
        /// missing, this returns null along with the error text.
        /// </summary>
        public static SoftToken Open(out string error)
        {
            string dir = DefaultFolder;
            if (!File.Exists(Path.Combine(dir, "serial.txt")))
            {
                error = "未检测到UKey设备";
                return null;
            }
            error = null;
            return new SoftToken(dir);
        }

        public bool VerifyPin(string pin)
        {
            return pin == File.ReadAllText(Path.Combine(folder, "pin.txt"));
        }

        public byte[] ExportCertificate()
        {
            return File.ReadAllBytes(Path.Combine(folder, "cert.der"));
        }

        /// <summary>
        /// A PIN that is not an exact match for the text in pin.txt gives null; otherwise the key
        /// in key.p8 signs the data with SM3withSM2.
        /// </summary>
        public byte[] SignData(string pin, byte[] data)
        {
            if (!VerifyPin(pin))
            {
                return null;
            }
            AsymmetricKeyParameter key = PrivateKeyFactory.CreateKey(File.ReadAllBytes(Path.Combine(folder, "key.p8")));
            ISigner signer = SignerUtilities.GetSigner("SM3withSM2");
            signer.Init(true, key);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }

        /// <summary>
        /// Seals are seal0.png, seal1.png and so on, read until the first missing number, so any
        /// file after a gap is not read.
        /// </summary>
        public List<byte[]> ReadSealImages()
        {
            var images = new List<byte[]>();
            for (int i = 0; File.Exists(Path.Combine(folder, "seal" + i + ".png")); i++)
            {
                images.Add(File.ReadAllBytes(Path.Combine(folder, "seal" + i + ".png")));
            }
            return images;
        }

        public static void Create(string folder, string serialNumber, string pin, string subjectDn)
        {
            Directory.CreateDirectory(folder);
            var random = new SecureRandom();
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(GMObjectIdentifiers.sm2p256v1, random));
            AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();

            var name = new X509Name(subjectDn);
            var certGen = new X509V3CertificateGenerator();
            certGen.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            certGen.SetIssuerDN(name);
            certGen.SetSubjectDN(name);
            certGen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certGen.SetNotAfter(DateTime.UtcNow.AddDays(-1).AddYears(1));
            certGen.SetPublicKey(pair.Public);
            X509Certificate cert = certGen.Generate(new Asn1SignatureFactory("1.2.156.10197.1.501", pair.Private, random));

            File.WriteAllBytes(Path.Combine(folder, "key.p8"), PrivateKeyInfoFactory.CreatePrivateKeyInfo(pair.Private).GetDerEncoded());
            File.WriteAllBytes(Path.Combine(folder, "cert.der"), cert.GetEncoded());
            File.WriteAllText(Path.Combine(folder, "pin.txt"), pin);
            File.WriteAllText(Path.Combine(folder, "serial.txt"), serialNumber);
            using (var bmp = new Bitmap(120, 120, PixelFormat.Format32bppArgb))
            {
                bmp.Save(Path.Combine(folder, "seal0.png"), ImageFormat.Png);
            }
        }
    }
}
