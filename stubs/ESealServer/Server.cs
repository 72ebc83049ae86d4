// Stands in for the e-seal server: the /eseal/* endpoints and /files/* on 127.0.0.1, working from data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ESealServer
{
    public class Server
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly JObject _data;
        private readonly List<JObject> _seals;
        private readonly List<JObject> _signLogs = new List<JObject>();
        private readonly Crypto _crypto;
        private readonly string _fileDir = Path.Combine(Path.GetTempPath(), "ESealServerFiles");

        private Server(string dataFile)
        {
            _data = JObject.Parse(File.ReadAllText(dataFile, Encoding.UTF8));
            _seals = _data["seals"].Cast<JObject>().ToList();
            _crypto = new Crypto((string)_data["aesKey"], _seals);
        }

        public string Url { get; private set; }

        public static Server Start(int port, string dataFile)
        {
            var server = new Server(dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data.json"));
            server.Url = "http://127.0.0.1:" + port;
            server._listener.Prefixes.Add(server.Url + "/");
            server._listener.Start();
            new Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            byte[] body;
            using (var ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            int status = 200;
            string reply;
            if (request.HttpMethod == "GET")
            {
                string[] parts = path.Split('/');
                string file = parts.Length != 4 || parts[1] != "files" ? null : Path.Combine(_fileDir, Path.GetFileName(Uri.UnescapeDataString(parts[2])), Path.GetFileName(Uri.UnescapeDataString(parts[3])));
                if (file != null && File.Exists(file))
                {
                    Send(context.Response, 200, "application/octet-stream", File.ReadAllBytes(file));
                    Console.WriteLine("GET " + path + " -> 200");
                    return;
                }
                status = 404;
                reply = "not found";
            }
            else if (path == "/eseal/upload")
            {
                reply = Upload(request.ContentType, body);
            }
            else
            {
                JObject answer;
                try
                {
                    JToken data;
                    lock (_lock)
                    {
                        data = Dispatch(path, ReadBody(request.ContentType, body));
                    }
                    answer = new JObject { ["code"] = 0, ["msg"] = "成功", ["data"] = data ?? JValue.CreateNull() };
                }
                catch (Exception e)
                {
                    answer = new JObject { ["code"] = 1, ["msg"] = e.Message, ["data"] = JValue.CreateNull() };
                }
                reply = answer.ToString(Formatting.None);
            }
            Console.WriteLine(request.HttpMethod + " " + path + " -> " + (reply.Length > 160 ? reply.Substring(0, 160) + "..." : reply));
            Send(context.Response, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply));
        }

        // PDFAPIHelper.Post and postMessage send form fields (a=b&c=d, URL-encoded); the other calls send JSON.
        private static JObject ReadBody(string contentType, byte[] body)
        {
            string text = Encoding.UTF8.GetString(body);
            if (contentType == null || !contentType.StartsWith("application/x-www-form-urlencoded"))
            {
                return JObject.Parse(text);
            }
            var form = new JObject();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                form[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            return form;
        }

        private static void Send(HttpListenerResponse response, int status, string contentType, byte[] bytes)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private JToken Dispatch(string path, JObject req)
        {
            switch (path)
            {
                case "/eseal/getSealImgByKeysn":
                    return GetSealImgByKeysn(req);
                case "/eseal/getSignets":
                    CheckClient(req);
                    string phone = (string)req["adminPhone"];
                    var signets = _seals.Where(s => (string)s["AdminPhone"] == phone || (IsAssigned(s) && (string)s["AssignPhone"] == phone)).ToList();
                    if (signets.Count == 0)
                    {
                        throw new ApplicationException("该手机号下没有印章: " + phone);
                    }
                    return new JObject { ["Signets"] = new JArray(signets.Select(Public)) };
                case "/eseal/getSignetInfo":
                    CheckClient(req);
                    return Public(SealByKeySn((string)req["keySn"]));
                case "/eseal/verifySignPassword":
                    CheckSeal(SealByKeySn((string)req["keySn"]), req);
                    return null;
                case "/eseal/getCert":
                    CheckSeal(SealByKeySn((string)req["keySn"]), req);
                    return new JObject { ["CertData"] = _crypto.IssueFromP10(Convert.FromBase64String((string)req["request"]["p10String"])) };
                case "/eseal/getServerCert":
                    return new JObject { ["CertData"] = _crypto.CorpCert((string)req["corpName"], (string)req["creditCode"]) };
                case "/eseal/serverSign":
                    return _crypto.Sign((string)req["corpName"], (string)req["creditCode"], (string)req["algorithm"], Convert.FromBase64String((string)req["data"]));
                case "/eseal/timesSignSuccess":
                    return TimesSignSuccess(req);
                case "/eseal/addSignLog":
                    _signLogs.Add(req);
                    return null;
                default:
                    throw new ApplicationException("未知接口: " + path);
            }
        }

        private JToken GetSealImgByKeysn(JObject req)
        {
            JToken api = _data["apiUser"];
            JToken user = req["apiUser"];
            string password = (string)api["password"];
            if (user == null || (string)user["user"] != (string)api["user"] || (string)user["password"] != password
                || (string)user["signedValue"] != Crypto.HmacHex(password))
            {
                throw new ApplicationException("接口用户验证失败");
            }
            string serial = Encoding.UTF8.GetString(_crypto.Aes(false, Convert.FromBase64String((string)req["data"])));
            JArray images = _data["keyImages"][serial] as JArray;
            if (images == null || images.Count == 0)
            {
                throw new ApplicationException("未找到该UKey的印章: " + serial);
            }
            return new JArray(images.Select(i => Convert.ToBase64String(_crypto.Aes(true, Encoding.UTF8.GetBytes(i.ToString(Formatting.None))))));
        }

        private JToken TimesSignSuccess(JObject req)
        {
            JObject seal = SealByKeySn((string)req["keySn"]);
            int left = (int)seal["TimesCount"] - (int)req["count"];
            if (left < 0)
            {
                throw new ApplicationException("印章剩余签章次数不足");
            }
            seal["TimesCount"] = left;
            return left;
        }

        // Stores the multipart upload of PDFAPIHelper.UploadFile (one file part, closed by the final "--boundary--") under a new folder.
        private string Upload(string contentType, byte[] body)
        {
            try
            {
                string boundary = "--" + contentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
                string text = Encoding.GetEncoding(28591).GetString(body);
                int head = text.IndexOf("\r\n\r\n");
                int end = text.LastIndexOf("\r\n" + boundary + "--");
                Match name = Regex.Match(Encoding.UTF8.GetString(body, 0, Math.Max(head, 0)), "filename=\"([^\"]*)\"");
                if (!text.StartsWith(boundary) || head < 0 || end < head || !name.Success || Path.GetFileName(name.Groups[1].Value) == "")
                {
                    throw new ApplicationException("上传数据格式错误");
                }
                string folderName = Guid.NewGuid().ToString("N");
                string folder = Directory.CreateDirectory(Path.Combine(_fileDir, folderName)).FullName;
                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(name.Groups[1].Value)), body.Skip(head + 4).Take(end - head - 4).ToArray());
                return new JObject { ["msg"] = "上传成功", ["folderName"] = folderName }.ToString(Formatting.None);
            }
            catch (Exception e)
            {
                return new JObject { ["msg"] = "上传失败: " + e.Message, ["folderName"] = null }.ToString(Formatting.None);
            }
        }

        private void CheckClient(JObject req)
        {
            if (!_data["clientIds"].Values<string>().Contains((string)req["clientId"]))
            {
                throw new ApplicationException("未授权的客户端: " + req["clientId"]);
            }
        }

        private JObject SealByKeySn(string keySn)
        {
            JObject seal = _seals.FirstOrDefault(s => (string)s["KeySn"] == keySn);
            if (seal == null)
            {
                throw new ApplicationException("未找到印章: " + keySn);
            }
            return seal;
        }

        // Seal password, and for an assigned seal its phone.
        private static void CheckSeal(JObject seal, JObject req)
        {
            if ((string)seal["Password"] != (string)req["password"])
            {
                throw new ApplicationException("印章密码错误");
            }
            if (IsAssigned(seal) && (string)seal["AssignPhone"] != (string)req["assignPhone"])
            {
                throw new ApplicationException("该印章未授权给此手机号");
            }
        }

        private static bool IsAssigned(JObject seal)
        {
            return bool.Parse((string)seal["IsAssign"]);
        }

        private static JObject Public(JObject seal)
        {
            var copy = (JObject)seal.DeepClone();
            copy.Remove("Password");
            return copy;
        }
    }
}
