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
            Directory.CreateDirectory(Path.GetDirectoryName(localPath.Replace('\\', '/')));
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, localPath);
            }
        }
    }
}
