using System;
using System.IO;
using Microsoft.Win32;

namespace BradeBex
{
    /// <summary>
    /// One saved copy of the licence text, in a file.
    /// </summary>
    public class LicenseFile
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(LicenseFile));

        private string _path;

        public LicenseFile(string path)
        {
            _path = path;
        }

        /// <summary>
        /// The saved text, or string.Empty when there is none or it can't be read.
        /// </summary>
        public virtual string Load()
        {
            try
            {
                return File.Exists(_path) ? File.ReadAllText(_path) : string.Empty;
            }
            catch (Exception ex)
            {
                log.Warn(ex.Message);
                return string.Empty;
            }
        }

        public virtual void Save(string text)
        {
            File.WriteAllText(_path, text);
        }
    }

    /// <summary>
    /// One saved copy of the licence text, in a key of the current user's registry.
    /// </summary>
    public class LicenseRegistryFile : LicenseFile
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(LicenseRegistryFile));

        private const string VALUE_NAME = "Data";
        private string _key;

        public LicenseRegistryFile(string key)
            : base(null)
        {
            _key = key;
        }

        public override string Load()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_key))
                {
                    return (key == null) ? string.Empty : (key.GetValue(VALUE_NAME) as string ?? string.Empty);
                }
            }
            catch (Exception ex)
            {
                log.Warn(ex.Message);
                return string.Empty;
            }
        }

        public override void Save(string text)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_key))
            {
                key.SetValue(VALUE_NAME, text);
            }
        }
    }
}
