using System;
using System.Collections.Generic;
using System.Configuration;
using CalneVelESignetSignPDFClient.Common;
using CalneVelESignetSignPDFClient.Models;
using CalneVelESignetSignPDFClient.Models.API.ESignet;
using Newtonsoft.Json.Linq;

namespace CalneVelESignetSignPDFClient.API
{
    // The client's calls to the e-seal server (ESEAL_API.md).
    public class ESignetHelper
    {
        private static string ServerUrl
        {
            get { return ConfigurationManager.AppSettings["ServerUrl"]; }
        }

        public APIReturnMod<ClientCertInfoMod> ClientGetServerCert(string corpName, string creditCode)
        {
            return Post<ClientCertInfoMod>(ServerUrl, "/eseal/getServerCert", new JObject { ["corpName"] = corpName, ["creditCode"] = creditCode });
        }

        public APIReturnMod<ClientCertInfoMod> ClientGetCert(string url, string p10Json, long eSignetId, string keySn, string signaturePwd, string isAssign, string assignPhone)
        {
            var body = new JObject
            {
                ["eSignetId"] = eSignetId,
                ["keySn"] = keySn,
                ["password"] = signaturePwd,
                ["isAssign"] = isAssign,
                ["assignPhone"] = assignPhone,
                ["request"] = string.IsNullOrEmpty(p10Json) ? null : JToken.Parse(p10Json)
            };
            return Post<ClientCertInfoMod>(url, "/eseal/getCert", body);
        }

        public APIReturn TimesSignSuccess(long eSignetTimesSignId, long eSignetId, string keySn, int count)
        {
            var body = new JObject { ["timesSignId"] = eSignetTimesSignId, ["eSignetId"] = eSignetId, ["keySn"] = keySn, ["count"] = count };
            return Post<JToken>(ServerUrl, "/eseal/timesSignSuccess", body);
        }

        public void AddSignLog(string serverUrl, Dictionary<string, string> header)
        {
            APIReturn ret = Post<JToken>(serverUrl, "/eseal/addSignLog", JObject.FromObject(header));
            if (ret.Code != ErrorCode.成功)
            {
                LogManager.WriteLog("AddSignLog: " + ret.Msg);
            }
        }

        // Signs data with the corp's server-held key; algorithm e.g. "SM3withSM2" or "SHA256withRSA".
        internal static byte[] ServerSign(string corpName, string creditCode, string algorithm, byte[] data)
        {
            var body = new JObject { ["corpName"] = corpName, ["creditCode"] = creditCode, ["algorithm"] = algorithm, ["data"] = Convert.ToBase64String(data) };
            APIReturnMod<string> ret = Post<string>(ServerUrl, "/eseal/serverSign", body);
            if (ret.Code != ErrorCode.成功)
            {
                throw new InvalidOperationException("服务器签名失败：" + ret.Msg);
            }
            return Convert.FromBase64String(ret.Data);
        }

        /// <summary>
        /// Posts the body as JSON to url + path and reads the reply {"code","msg","data"}; a failed call gives ErrorCode.失败.
        /// </summary>
        public static APIReturnMod<T> Post<T>(string url, string path, JObject body)
        {
            var ret = new APIReturnMod<T>();
            try
            {
                JObject reply = JObject.Parse(HTTPInterface.HttpPost((url ?? "").TrimEnd('/') + path, body.ToString()));
                ret.Code = (ErrorCode)(int)reply["code"];
                ret.Msg = (string)reply["msg"];
                JToken data = reply["data"];
                if (ret.Code == ErrorCode.成功 && data != null && data.Type != JTokenType.Null)
                {
                    ret.Data = data.ToObject<T>();
                }
            }
            catch (Exception e)
            {
                ret.Code = ErrorCode.失败;
                ret.Msg = e.Message;
                LogManager.WriteLog(path + ": " + e.Message);
            }
            return ret;
        }
    }

    public static class LogManager
    {
        public static void WriteLog(string msg)
        {
            LogHelper.WriteLog(msg);
        }
    }
}
