/*
 * Declares one operation that saves image bytes to disk.
 */
namespace Mobile.Press.Business
{
    public interface IPicture
    {
        void SavePictureToDisk(byte[] imageData);
    }
}
