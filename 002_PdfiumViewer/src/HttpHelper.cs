using System.IO;
using System.Net;

namespace PdfiumViewer
{
    public class HttpHelper
    {
        /// <summary>
        /// Downloads url to localPath, creating the target folder first.
        /// </summary>
        public void DownFile(string url, string localPath)
        {
            int cut = localPath.LastIndexOfAny(new[] { '\\', '/' });
            if (cut > 0)
            {
                Directory.CreateDirectory(localPath.Substring(0, cut));
            }
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, localPath);
            }
        }
    }
}
