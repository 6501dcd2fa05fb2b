using System;
using System.IO;

namespace BradeBex
{
    public static class Util
    {
        /// <summary>
        /// The program's data folder under the user's local application data, created when
        /// missing, ending in a separator.
        /// </summary>
        public static string GetDataFolder()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BradeBex");
            Directory.CreateDirectory(folder);
            return folder + Path.DirectorySeparatorChar;
        }
    }
}
