using System;
using System.Collections.Generic;
using Org.BouncyCastle.X509;

namespace CalneVelESignetSignPDFClient.Models.API.ESignet
{
    public enum ErrorCode
    {
        成功 = 0,
        失败 = 1
    }

    public class APIReturn
    {
        public ErrorCode Code { get; set; }

        public string Msg { get; set; }
    }

    public class SignetsItem
    {
        public string ESignetID { get; set; }
        public string ESignetTimesSignID { get; set; }
        public string SignetName { get; set; }
        public string CorpName { get; set; }
        public string CreditCode { get; set; }
        public string RegionName { get; set; }
        public string KeySn { get; set; }
        public string CAType { get; set; }
        public int IsTimesSign { get; set; }
        public string IsAssign { get; set; }
        public string AssignCount { get; set; }
        public string AssignEndTime { get; set; }
        public string AssignPhone { get; set; }
        public string AdminPhone { get; set; }
        public string ImpressionBase64 { get; set; }
    }

    public class SignetList
    {
        public List<SignetsItem> Signets { get; set; }
    }

    public class APIUserInfo
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string IDCard { get; set; }
    }

    // A seal annotation found under a point of a page, for the seal-info form.
    public class VerifyPdfAnnotMod
    {
        public X509Certificate Cert { get; set; }
        public string Signer { get; set; }
        public DateTime SignTime { get; set; }
        public bool IsVerify { get; set; }
        public byte[] SealImage { get; set; }
    }
}
