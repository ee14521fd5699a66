/*
 * Puts the app's database files in a Mobile.Press folder under the user's local application data,
 * creating that folder when it is missing, and returns the file's full path inside it.
 */
using System;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(Mobile.Press.Head.SQLiteFile))]

namespace Mobile.Press.Head
{
    /// <summary>The app's database files lie in the user's data folder.</summary>
    public class SQLiteFile : ISQLite
    {
        public string GetLocalFilePath(string filename)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Mobile.Press");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, filename);
        }
    }
}
