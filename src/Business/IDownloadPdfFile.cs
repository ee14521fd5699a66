/*
 * Declares one operation that receives a PDF file's bytes.
 */
namespace Mobile.Press.Business
{
    public interface IDownloadPdfFile
    {
        void DownloadPdfFile(byte[] bytes);
    }
}
