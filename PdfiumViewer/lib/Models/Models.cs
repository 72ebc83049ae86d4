using CalneVelESignetSignPDFClient.Models.API.ESignet;

namespace CalneVelESignetSignPDFClient.Models
{
    public class APIReturnMod<T> : APIReturn
    {
        public T Data { get; set; }
    }

    public class ClientCertInfoMod
    {
        public string CertData { get; set; }
    }

    public class FileReturnInfo
    {
        public string msg { get; set; }

        public string folderName { get; set; }
    }
}
