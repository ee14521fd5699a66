/*
 * Declares how to get a local path for a given file name.
 */
namespace Mobile.Press
{
    public interface ISQLite
    {
        string GetLocalFilePath(string filename);
    }
}
