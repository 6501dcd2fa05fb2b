using System;
using System.IO;
using System.Net;
using System.Reflection;
using BradeBex.Stubs;
using Microsoft.Win32;
using Xunit;

namespace BradeBex.Tests
{
    /// <summary>
    /// Starts the licence server stand-in for a test and points the vendor's URLs at it.
    /// </summary>
    public abstract class LicenseServerTest : IDisposable
    {
        /// <summary>
        /// The proxy below uses Port, not the 0 given here. The "9.8.7" is the release that
        /// GetLastestRelease must report later.
        /// </summary>
        private LicenseServerStandIn _server = new LicenseServerStandIn(0, "9.8.7");
        /// <summary>
        /// Kept so Dispose can put back the process-wide proxy; otherwise later tests would still
        /// send the vendor's URLs to a stopped server.
        /// </summary>
        private IWebProxy _proxy = WebRequest.DefaultWebProxy;

        protected LicenseServerTest()
        {
            // What http_proxy does for the program: the vendor's URLs reach the stand-in here.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", _server.Port);
            // Clears settings such as RegistrationSubmitted that an earlier test may have left
            // set.
            Properties.Settings.Default.Reset();
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = _proxy;
            _server.Stop();
        }

        /// <summary>
        /// Clears the saved licence and what the process counted, then checks the licence again,
        /// as a new install's first start does.
        /// </summary>
        protected static void StartAsNewInstall(AppOptions options)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            // Reads private static fields by name, so renaming them in LicenseManager makes
            // GetField return null and this throws.
            foreach (LicenseFile file in (LicenseFile[])typeof(LicenseManager).GetField("s_licenseFiles", flags).GetValue(null))
            {
                // Saving empty text leaves no licence behind, which the assertion below relies on.
                file.Save(string.Empty);
            }
            // Failed attempts counted by an earlier test would otherwise carry over into this one.
            typeof(LicenseManager).GetField("s_failedConnectionAttempts", flags).SetValue(null, 0);
            Assert.False(LicenseManager.LicenseFileExists());
            LicenseManager.Initialize(options);
            LicenseManager.Reinitialize(null);
        }
    }

    public class LicenseManagerTests : LicenseServerTest
    {
        [Fact]
        public void ANewInstallIsInTrialAndTheRefusingServerNeverRegistersIt()
        {
            StartAsNewInstall(new AppOptions());

            Assert.Equal(LicenseManager.State.Trial, LicenseManager.CurrentState);
            Assert.Equal(30, LicenseManager.ActiveDaysRemaining);
            Assert.True(LicenseManager.IsValid);
            Assert.True(LicenseManager.LicenseFileExists());

            LicenseManager.Register("Ann", "Lee", "ann@example.org", "CODE-1");
            Assert.NotEqual(LicenseManager.State.Registered, LicenseManager.CurrentState);
            Assert.True(Properties.Settings.Default.RegistrationSubmitted);
            Assert.False(LicenseManager.IsActivated("CODE-1"));

            // Nothing was ever registered, so deactivating fails and the licence drops to Expired.
            Assert.False(LicenseManager.DeactivateLicense());
            Assert.Equal(LicenseManager.State.Expired, LicenseManager.CurrentState);
            Assert.False(LicenseManager.IsValid);
            Assert.Contains("has not been activated yet", LicenseManager.GetWarningMessage());
            // The warning comes back only once; a second call returns empty.
            Assert.Equal(string.Empty, LicenseManager.GetWarningMessage());

            Assert.Equal("9.8.7", LicenseManager.GetLastestRelease());
        }

        [Fact]
        public void LicenceTextSurvivesASaveAndALoadInAFileAndInTheRegistry()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // A fresh name per run, so Load must start empty even if an earlier run left data
            // behind.
            LicenseFile[] files = { new LicenseFile(path), new LicenseRegistryFile("SOFTWARE\\BradeBex.Tests\\" + Guid.NewGuid()) };
            foreach (LicenseFile file in files)
            {
                Assert.Equal(string.Empty, file.Load());
                file.Save("6|123|4");
                Assert.Equal("6|123|4", file.Load());
            }
            File.Delete(path);
            // Removes the whole test tree, including every key created above.
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\BradeBex.Tests");
        }
    }
}
