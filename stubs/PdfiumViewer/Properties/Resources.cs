// Stands in for the PdfiumViewer library: its resource strings.
namespace PdfiumViewer.Properties
{
    /// <summary>
    /// These are fixed Chinese strings whatever the culture, where the library's generated
    /// resources look them up through a ResourceManager.
    /// </summary>
    public static class Resources
    {
        public static string SaveAsFilter
        {
            get { return "PDF文件 (*.pdf)|*.pdf|所有文件 (*.*)|*.*"; }
        }

        public static string SaveAsTitle
        {
            get { return "另存为"; }
        }

        public static string SaveAsFailedText
        {
            get { return "保存PDF文件失败。"; }
        }

        public static string SaveAsFailedTitle
        {
            get { return "错误"; }
        }
    }
}
