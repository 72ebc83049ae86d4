using iTextSharp.Prinera.Common;
using iTextSharp.Prinera.Key;
using Newtonsoft.Json.Linq;
using PdfiumViewer;
using System;
using System.IO;

namespace XSignService
{
    /// <summary>
    /// Signs a PDF with the UKey plugged into this machine: one seal from the key, on one page.
    /// Request: {"pdf": base64, "pin", "page": 1-based, "x", "y": the seal's lower left in PDF points}.
    /// Reply: {"code": 0, "msg", "pdf": base64 of the signed PDF}, or a non-zero code and its message.
    /// </summary>
    public class SignApi
    {
        public string Handle(string requestJson)
        {
            JObject request = JObject.Parse(requestJson);
            try
            {
                string pin = (string)request["pin"];
                HTUKeyBusiness key = new HTUKeyBusiness();
                string device = key.DeviceOperations(UKeyType.HuaToUKey);
                if (device != "0")
                {
                    return Reply(1, device, null);
                }
                if (!key.VerifyPassword(pin, UKeyType.HuaToUKey).Result)
                {
                    return Reply(2, "PIN码错误", null);
                }
                string serialNumber = key.GetDevInfo(UKeyType.HuaToUKey).SerialNumber;
                string tempPath = Path.Combine(Path.GetTempPath(), "XSignService");
                Directory.CreateDirectory(tempPath);
                string picPath = Path.Combine(tempPath, Guid.NewGuid().ToString() + ".png");
                File.WriteAllBytes(picPath, key.ReadSealImages(UKeyType.HuaToUKey)[0]);
                int page = (int)request["page"];
                MemoryTributary output = new MemoryTributary();
                SignPDFResult result = PDFHelper.SignPDF(new MemoryTributary(Convert.FromBase64String((string)request["pdf"])), ref output,
                    picPath, 0, 0, (int)request["x"], (int)request["y"], 0, new int[] { page }, page, 0, false, null,
                    pin, serialNumber, UKeyType.HuaToUKey, tempPath, null, null);
                File.Delete(picPath);
                return result.Result ? Reply(0, "签章成功", Convert.ToBase64String(output.ToArray())) : Reply(3, result.Message, null);
            }
            catch (Exception ex)
            {
                // A request that was read gets an answer even when its signing fails.
                return Reply(4, ex.Message, null);
            }
        }

        private static string Reply(int code, string msg, string pdf)
        {
            return new JObject { { "code", code }, { "msg", msg }, { "pdf", pdf } }.ToString();
        }
    }
}
