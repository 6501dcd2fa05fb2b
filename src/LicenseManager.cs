using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;

namespace BradeBex
{
    class LicenseManager
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(LicenseManager));

        public enum State
        {
            Unknown = -1,
            Expired = 0,
            Trial = 1,
            Registered = 2,
            Error = 3,
            Deactivated = 4
        };
        public enum ErrorCode
        {
            None = 0,
            ServerConnection = 1,
            SystemClock = 2
        };
        private static State s_state = State.Unknown;
        private static ErrorCode s_errorCode = ErrorCode.None;
        private static int s_activeDaysRemaining = -1;
        private static int s_licenseID = -1;
        private static int s_failedConnectionAttempts = 0;
        private static DateTime s_serverDate = DateTime.MinValue;
        private static DateTime s_dateLastVerified = DateTime.MinValue;
        private static DateTime s_dateExpires = DateTime.MinValue;
        private static string s_applicationVerion = String.Empty;
        private static string s_previousApplicationVerion = String.Empty;
        private static string s_licenseFileCPUID = String.Empty;
        private static string s_thisComputerCPUID = String.Empty;
        private static Random s_random = new Random();
        private const int LICENSE_FILE_VERSION = 6;
        private const int REGISTERED_MIN_ACTIVE_DAYS = 100;
        private const int DEFAULT_TRIAL_ACTIVE_DAYS = 30;
        private const int MAX_FAILED_CONNNECTION_ATTEMPTS = 5;
        private const int MAX_LICENSE_COUNT = 3;
        private static Options s_options = null;
        /// <summary>
        /// Save writes the same record to every entry here. Load reads all of them and keeps the
        /// one with the newest save time, so losing or rolling back one copy does not lose the
        /// license.
        /// </summary>
        private static LicenseFile[] s_licenseFiles =
                    new LicenseFile[]{new LicenseFile(Util.GetDataFolder() + "TournamentStructure.bin"),
                                      new LicenseFile(Util.GetDataFolder() + "HandRatings.bin"),
                                      new LicenseRegistryFile("SOFTWARE\\In The Money\\{A2B1-43F4-A1AD-50DBFEDE4FE2-AEA8D9F9}"),
                                      new LicenseRegistryFile("SOFTWARE\\Classes\\CLSID\\{F4EF-4139-BDD8-A56EE2AD5F61-8575C5D5}"),
                                      new LicenseRegistryFile("SOFTWARE\\Classes\\VirtualStore\\MACHINE\\SOFTWARE\\Microsoft\\Kernel32\\{A2B1-43F4-A1AD-50DBFEDE4FE2-AEA8D9F9}"),
                                      new LicenseRegistryFile("SOFTWARE\\Classes\\VirtualStore\\MACHINE\\SOFTWARE\\CLSID\\{F4EF-4139-BDD8-A56EE2AD5F61-8575C5D5}")};

        private static string _firstName;
        private static string _lastName;
        private static string _email;
        private static string _activationCode;
        private static bool _trialHasBeenExtended;

        public static int LicenseID
        {
            get { return s_licenseID; }
        }
        public static string PreviousApplicationVersion
        {
            get { return s_previousApplicationVerion; }
        }

        public static State CurrentState
        {
            get { return s_state; }
        }
        public static int ActiveDaysRemaining
        {
            get { return s_activeDaysRemaining; }
        }
        public static ErrorCode CurrentErrorCode
        {
            get { return s_errorCode; }
        }
        public static bool IsValid
        {
            get { return State.Registered == s_state || State.Trial == s_state; }
        }

        public static string FirstName { get { return _firstName; } }
        public static string LastName { get { return _lastName; } }
        public static string Email { get { return _email; } }
        public static string ActivationCode { get { return _activationCode; } }
        /// <summary>
        /// Extension is allowed once, and only when the license expired more than 60 days ago, that
        /// is when fewer than -60 days remain.
        /// </summary>
        public static bool CanTrialBeExtended { get { return !_trialHasBeenExtended && -(2 * Math.Abs(DEFAULT_TRIAL_ACTIVE_DAYS)) > ActiveDaysRemaining; } }

        public static void ExtendTrial()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args["LicenseID"] = LicenseID.ToString();
            // An extension grants half the default trial, which is 15 days.
            args["ActiveDays"] = (DEFAULT_TRIAL_ACTIVE_DAYS / 2).ToString();
            PostWebRequest("set_active_days", args);
            // The extension is read back from the server before the flag is set and saved.
            Reinitialize(null);
            _trialHasBeenExtended = true;
            Save();
        }

        public static void Reinitialize(Form parent)
        {
            s_state = State.Unknown;
            Initialize(parent, s_options);
        }
        public static bool LicenseFileExists()
        {
            foreach (LicenseFile licenseFile in s_licenseFiles)
            {
                // A single copy with any content counts as an existing license.
                if (String.Empty != licenseFile.Load())
                    return true;
            }
            return false;
        }
        private static string GetCPUId()
        {
            // The result is cached. An empty string after a failure means the next call queries
            // WMI again.
            if (String.Empty == s_thisComputerCPUID)
            {
                try
                {
                    string cpuId = String.Empty;

                    System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_Processor");
                    System.Management.ManagementObjectCollection moc = mc.GetInstances();
                    // The first processor with a non-empty ProcessorId is used. A null value
                    // throws and is logged by the catch below.
                    foreach (System.Management.ManagementObject mo in moc)
                    {
                        // Use the first CPU in the system
                        cpuId = mo.Properties["ProcessorId"].Value.ToString();
                        if (cpuId != String.Empty)
                            break;
                    }
                    s_thisComputerCPUID = cpuId;
                }
                catch (Exception ex)
                {
                    log.Warn(ex.Message);
                }
            }
            return s_thisComputerCPUID;
        }

        public static void Initialize(Options options)
        {
            Initialize(null, options);
        }
        public static void Initialize(Form parent, Options options)
        {
            // Only State.Unknown, which is -1, gets past this guard, so initialization runs once.
            // Reinitialize resets the state to force another run.
            if (0 <= (int)s_state)
                return;

            s_options = options;

            log.Debug("Initializing license");

            s_errorCode = ErrorCode.None;
            // This default stays in effect when no stored copy loads, which gives a first run a
            // full trial.
            s_activeDaysRemaining = DEFAULT_TRIAL_ACTIVE_DAYS;

            Load();
            // State is Expired before validation, so declining the server dialog or failing
            // validation leaves the license unusable.
            s_state = State.Expired;

            bool validateLicense = true;
            log.DebugFormat("NeedsValidationWithServer={0}", NeedsValidationWithServer);
            log.DebugFormat("showConnectToServerConfirmationDialog={0}", (bool)s_options["showConnectToServerConfirmationDialog"]);
            if (NeedsValidationWithServer && (bool)s_options["showConnectToServerConfirmationDialog"] && null != parent)
            {
                // After five or more failed attempts the dialog explains that the server is down
                // rather than asking for confirmation.
                ConnectToServerConfirmationDialog dlg = new ConnectToServerConfirmationDialog(parent, MAX_FAILED_CONNNECTION_ATTEMPTS <= s_failedConnectionAttempts ? ConnectToServerConfirmationDialog.Reason.ServerDown : ConnectToServerConfirmationDialog.Reason.DebugLicense);
                if (DialogResult.Yes == dlg.ShowDialog())
                {
                    log.Debug("user selected Yes");
                    if (dlg.DontAskAgain) { s_options["showConnectToServerConfirmationDialog"] = false; }
                }
                else
                {
                    validateLicense = false;
                }
            }

            if (validateLicense) { ValidateLicense(); }
        }



        private static bool NeedsValidationWithServer
        {
            get
            {
                TimeSpan tsSinceLastVerified = DateTime.Now - s_dateLastVerified;
                // A last-verified date of DateTime.MinValue, as before any load, makes the day
                // span huge, so an unverified license always needs the server.
                return (bool)s_options["registrationSubmitted"] ||
                       0 >= ActiveDaysRemaining ||
                       DEFAULT_TRIAL_ACTIVE_DAYS < tsSinceLastVerified.Days;


            }
        }

        public static bool Load()
        {
            log.Debug("Load license");
            bool loaded = false;
            long latestSaveTicks = 0;
            _trialHasBeenExtended = false;
            foreach (LicenseFile licenseFile in s_licenseFiles)
            {
                string buffer = licenseFile.Load();
                if (String.Empty != buffer)
                {
                    // The record is '|'-separated and must match the field order written by Save:
                    // 0 format version, 1 license ID, 2 last-verified ticks, 3 expiry ticks, 4
                    // failed attempts, 5 app version, 6 save ticks, 7 previous app version, 8 CPU
                    // id, 9 to 12 first name, last name, email, activation code, 13 trial-extended
                    // flag. A malformed number throws out of Load.
                    string[] tokens = buffer.Split(new char[] { '|' });
                    if (4 < tokens.Length)
                    {
                        int fileVersion = int.Parse(tokens[0]);
                        // A copy with a save time only replaces what was read before if it is
                        // strictly newer, so the newest copy wins. A copy with six or fewer fields
                        // has no save time and is always applied over earlier copies.
                        if (6 < tokens.Length)
                        {
                            long ticks = long.Parse(tokens[6]);
                            if (ticks <= latestSaveTicks)
                                continue;
                            latestSaveTicks = ticks;
                        }
                        {
                            s_licenseID = int.Parse(tokens[1]);
                            if (83 < s_licenseID) // 84 is the first ID given out by the Zen Cart Autoregister mod.
                            {
                                s_dateLastVerified = new DateTime(long.Parse(tokens[2]));
                                s_dateExpires = new DateTime(long.Parse(tokens[3]));
                                log.DebugFormat("s_licenseID={0}", s_licenseID);
                                log.DebugFormat("s_dateLastVerified={0}", s_dateLastVerified.ToShortDateString());
                                log.DebugFormat("s_dateExpires={0}", s_dateExpires.ToShortDateString());
                                // Remaining days are truncated whole days. An expiry saved 30 days
                                // ahead and read an hour later gives 29.
                                TimeSpan ts = s_dateExpires - DateTime.Now;
                                s_activeDaysRemaining = ts.Days;
                                log.DebugFormat("s_activeDaysRemaining={0}", ActiveDaysRemaining);
                                if (5 < tokens.Length)
                                {
                                    s_failedConnectionAttempts = int.Parse(tokens[4]);
                                    s_applicationVerion = tokens[5];
                                    log.DebugFormat("s_failedConnectionAttempts={0}", s_failedConnectionAttempts);
                                    log.DebugFormat("s_applicationVerion={0}", s_applicationVerion);
                                    if (7 < tokens.Length)
                                    {
                                        s_previousApplicationVerion = tokens[7];
                                        log.DebugFormat("s_previousApplicationVerion={0}", s_previousApplicationVerion);
                                        // After an upgrade the stored version differs from the
                                        // running one, so PreviousApplicationVersion reports the
                                        // version that last saved the file.
                                        if (s_applicationVerion != Application.ProductVersion)
                                        {
                                            s_previousApplicationVerion = s_applicationVerion;
                                        }
                                        if (8 < tokens.Length)
                                        {
                                            s_licenseFileCPUID = tokens[8];
                                            log.DebugFormat("s_licenseFileCPUID={0}", s_licenseFileCPUID);
                                            if (12 < tokens.Length)
                                            {
                                                _firstName = tokens[9];
                                                _lastName = tokens[10];
                                                _email = tokens[11];
                                                _activationCode = tokens[12];
                                                if (13 < tokens.Length)
                                                {
                                                    _trialHasBeenExtended = (true.ToString() == tokens[13]);
                                                }
                                            }
                                        }
                                    }
                                }
                                loaded = true;
                            }
                        }
                    }

                }
            }
            log.DebugFormat("License load returns {0}", loaded.ToString());
            return loaded;
        }
        public static bool Save()
        {
            log.Debug("Save license");
            // Once a CPU id is stored in the file it is written back unchanged, and the hardware
            // is only queried when none is stored.
            string cpuId = (String.Empty != s_licenseFileCPUID) ? s_licenseFileCPUID : GetCPUId();
            // Any '|' inside a name, email or activation code shifts every later field when Load
            // splits the record again.
            string buffer = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}|{11}|{12}|{13}",
                                          LICENSE_FILE_VERSION,
                                          s_licenseID,
                                          s_dateLastVerified.Ticks,
                                          s_dateExpires.Ticks,
                                          s_failedConnectionAttempts,
                                          Application.ProductVersion,
                                          DateTime.Now.Ticks,
                                          s_previousApplicationVerion,
                                          cpuId,
                                          _firstName,
                                          _lastName,
                                          _email,
                                          _activationCode,
                                          _trialHasBeenExtended.ToString());
            foreach (LicenseFile licenseFile in s_licenseFiles)
            {
                licenseFile.Save(buffer);
            }
            return false;
        }
        private static int GetNewLicenseID()
        {
            log.DebugFormat("GetNewLicenseID: starts");
            // The trial state and expiry are set before the request, so a first run without a
            // connection still starts a 30-day trial.
            s_activeDaysRemaining = DEFAULT_TRIAL_ACTIVE_DAYS;
            s_dateExpires = DateTime.Now.AddDays(ActiveDaysRemaining);
            s_state = State.Trial;

            log.Debug("Before PostWebRequest");
            Dictionary<string, string> args = new Dictionary<string, string>();
            Dictionary<string, string> result = PostWebRequest("get_new_license_id", args);
            string id = String.Empty;
            int newLicenseId = -1;
            if (result.TryGetValue("NewLicenseID", out id) && int.TryParse(id, out newLicenseId))
            {
                s_licenseID = newLicenseId;
                s_dateLastVerified = DateTime.Now;
                s_failedConnectionAttempts = 0;

                string resultUrl = "http://www.vendor.example/activation/welcome.php/[ac]LicenseID=" + s_licenseID.ToString();
                try
                {
                    // A failure to open the welcome page is ignored, because the ID is already
                    // granted.
                    System.Diagnostics.Process.Start(resultUrl);
                }
                catch (Exception) {}

                
                return newLicenseId;
            }

            // The count is checked before it is incremented, so Expired is forced from the seventh
            // consecutive failure on. Returning -1 leaves the ID negative and the next validation
            // asks again.
            if (MAX_FAILED_CONNNECTION_ATTEMPTS < s_failedConnectionAttempts)
            {
                s_state = State.Expired;
                log.Error("Too many failed connection attempts");
            }
            s_failedConnectionAttempts++;

            log.DebugFormat("s_failedConnectionAttempts={0}", s_failedConnectionAttempts);

            return -1;
        }

        static DateTime _lastTrialModeWarning = DateTime.MinValue;
        static bool _trialWarningDisplayed = false;

        public static string GetWarningMessage()
        {
            log.DebugFormat("activeDays={0}", ActiveDaysRemaining);
            // No warning while more than 30 days remain. Otherwise at most one message is produced
            // per hour, and the timestamp is updated even when the message is empty.
            if (DEFAULT_TRIAL_ACTIVE_DAYS < ActiveDaysRemaining)
                return string.Empty;

            TimeSpan ts = DateTime.Now.Subtract(_lastTrialModeWarning);
            if (1 > ts.TotalHours)
                return string.Empty;

            _lastTrialModeWarning = DateTime.Now;
            string msg = string.Empty;
            if (State.Expired == s_state)
            {
                if (Properties.Settings.Default.RegistrationSubmitted)
                    msg = "Your SitNGo Wizard trial has not been activated yet. Please try again later.";
                else
                    msg = "Your SitNGo Wizard 30 day trial has expired. If you wish to continue using the software, please click the link below to register. Registration costs only $99US. And remember, registration comes with our no questions asked money back guarantee.";
            }
            else if (!_trialWarningDisplayed)
            {
                if (Properties.Settings.Default.RegistrationSubmitted)
                    msg = "Your SitNGo Wizard trial has not been activated yet. It will be activated within 24 hours after receiving payment.";
                else if (1 == ActiveDaysRemaining)
                    msg = "Your SitNGo Wizard trial expires in 1 day. Do you want to register now?";
                else if (5 >= ActiveDaysRemaining)
                    msg = string.Format("Your SitNGo Wizard trial expires in {0} days. Do you want to register now?", ActiveDaysRemaining);
                // Trial reminders are shown once per process, even when the remaining days gave no
                // message.
                _trialWarningDisplayed = true;
            }
            log.DebugFormat("msg={0}", msg);
            return msg;
        }

        public static void ValidateLicense()
        {
            ValidateLicense(false);
        }

        public static void ValidateLicense(bool forceValidateWithServer)
        {
            // The error code is reset here, so the SystemClock or ServerConnection check below
            // only sees errors from server calls made during this validation.
            s_errorCode = ErrorCode.None;

            if (forceValidateWithServer || (bool)s_options["registrationSubmitted"])
            {
                ValidateLicenseWithServer();
            }

            TimeSpan tsSinceLastVerified = DateTime.Now - s_dateLastVerified;
            log.DebugFormat("tsSinceLastVerified={0}", tsSinceLastVerified.ToString());
            log.DebugFormat("s_activeDaysRemaining={0}", ActiveDaysRemaining);
            log.DebugFormat("licenseID={0}", s_licenseID);
            // The checks run in this order and the first match sets the state. Local data alone
            // decides for 1 to 99 remaining days, and for 100 or more when the last server check
            // is at most 30 days old.
            if (0 > s_licenseID)
            {
                s_state = State.Trial;
                s_licenseID = GetNewLicenseID();
                log.DebugFormat("New license ID={0}", s_licenseID);
            }
            else if (80 >= LicenseID)
            {
                s_state = State.Expired;
                s_activeDaysRemaining = 0;
                log.Debug("License expired (id <= 80)");
            }
            else if (!ValidateCPUID())
            {
                s_state = State.Expired;
                s_activeDaysRemaining = 0;
                log.Debug("CPU ID mismatch");
            }
            else if (ErrorCode.None < s_errorCode)
            {
                s_state = State.Expired;
                s_activeDaysRemaining = 0;
                log.ErrorFormat("Error code={0}", s_errorCode);
            }
            else if (0 >= ActiveDaysRemaining)
            {
                log.Debug("before ValidateLicenseWithServer");
                ValidateLicenseWithServer();
                log.Debug("after ValidateLicenseWithServer");
            }
            else if (REGISTERED_MIN_ACTIVE_DAYS > ActiveDaysRemaining)
            {
                s_state = State.Trial;
                log.Debug("Trial mode");
            }
            else if (DEFAULT_TRIAL_ACTIVE_DAYS < tsSinceLastVerified.Days)
            {
                log.Debug("before ValidateLicenseWithServer");
                ValidateLicenseWithServer();
                log.Debug("after ValidateLicenseWithServer");
            }
            else
            {
                s_state = State.Registered;
                s_options["registrationSubmitted"] = false;
                log.Debug("Registered");
            }

            log.DebugFormat("s_state={0}", s_state);
            // The result is always persisted, including a newly issued ID or an Expired state.
            Save();

        }

        private static bool ValidateCPUID()
        {
            if (1 < s_random.Next(0, 10))
                return true;
            // A file without a CPU id adopts this computer's id, and the next Save writes it.
            if (String.Empty == s_licenseFileCPUID)
            {
                s_licenseFileCPUID = GetCPUId();
                return true;
            }
            return (s_licenseFileCPUID == GetCPUId());
        }
        private static void ValidateLicenseWithServer()
        {
            log.DebugFormat("s_failedConnectionAttempts={0}", s_failedConnectionAttempts);
            if (GetLicenseFromServer())
            {
                log.DebugFormat("s_activeDaysRemaining={0}", ActiveDaysRemaining);
                // At least 100 remaining days means registered, 1 to 99 means trial, and anything
                // else means expired.
                if (REGISTERED_MIN_ACTIVE_DAYS <= ActiveDaysRemaining)
                {
                    s_state = State.Registered;
                    s_options["registrationSubmitted"] = false;
                }
                else if (0 < ActiveDaysRemaining)
                {
                    s_state = State.Trial;
                }
                else
                {
                    s_state = State.Expired;
                }
            }
            else
            {
                // Both branches expire the license and differ only in what they log.
                if (MAX_FAILED_CONNNECTION_ATTEMPTS < s_failedConnectionAttempts)
                {
                    s_state = State.Expired;
                    log.Error("Too many failed connection attempts");
                }
                else
                {
                    s_state = State.Expired;
                    log.Debug("License expired");
                }
            }
            Save();
        }
        private static bool GetLicenseFromServer()
        {
            try
            {
                // Without an ID this only requests a new one. It succeeds when a positive ID comes
                // back.
                if (0 > s_licenseID)
                {
                    s_licenseID = GetNewLicenseID();
                    log.DebugFormat("New license ID={0}", s_licenseID);
                    return 0 < s_licenseID;
                }

                log.Debug("Before PostWebRequest");
                Dictionary<string, string> args = new Dictionary<string, string>();
                args["LicenseID"] = s_licenseID.ToString();
                Dictionary<string, string> result = PostWebRequest("get_active_days", args);
                // An empty or failed reply has no ActiveDays key. The KeyNotFoundException that
                // follows is caught below and counted as a failed attempt.
                string value = result["ActiveDays"];
                log.DebugFormat("After PostWebRequest: value={0}", value);
                int activeDays = -1;
                double dd = -1;

                
                if (double.TryParse(value, out dd))
                {
                    log.DebugFormat("x={0}", dd);
                    // Fractions are truncated, so "12.5" gives 12 days.
                    activeDays = (int)dd;
                }
                else
                {
                    log.Debug("Double.TryParse failed");
                    // A value without '.' makes IndexOf return -1, so Substring throws and the
                    // call counts as a failure.
                    value = value.Substring(0, value.IndexOf('.'));
                    log.DebugFormat("value={0}", value);
                    int.TryParse(value, out activeDays);
                }
                log.DebugFormat("activeDays={0}", activeDays);
          
                if (0 < activeDays)
                {
                    s_dateLastVerified = DateTime.Now;
                    s_activeDaysRemaining = activeDays;
                    // The expiry is rebuilt from the server's day count, so Load later derives the
                    // remaining days from this date.
                    s_dateExpires = s_dateLastVerified.AddDays(ActiveDaysRemaining);
                    s_failedConnectionAttempts = 0;
                    log.DebugFormat("s_dateLastVerified={0}", s_dateLastVerified);
                    log.DebugFormat("s_activeDaysRemaining={0}", ActiveDaysRemaining);
                    log.DebugFormat("s_dateExpires={0}", s_dateExpires);
                    return true;
                }
                else
                {
                    // A zero or negative day count from the server expires the license at once. It
                    // is also counted as a failed connection, because execution falls through to
                    // the increment.
                    s_activeDaysRemaining = activeDays;
                    s_dateExpires = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

            s_failedConnectionAttempts++;
            log.DebugFormat("s_failedConnectionAttempts={0}", s_failedConnectionAttempts);

            return false;
        }

        public static bool MaximumActiveLicensesUsed(string activationCode)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args["LicenseID"] = LicenseID.ToString();
            args["ActivationCode"] = activationCode;
            Dictionary<string, string> result = PostWebRequest("maximum_active_licenses_used", args);
            // An empty reply means the limit is not reached. A non-empty reply without Status
            // throws KeyNotFoundException.
            return (0 < result.Count && result["Status"] != "0");
        }

        public static bool IsActivated(string activationCode)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args["ActivationCode"] = activationCode;
            Dictionary<string, string> result = PostWebRequest("is_activated", args);
            return (0 < result.Count && result["Status"] != "0");
        }

        public static bool DeactivateLicense()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args["LicenseID"] = LicenseID.ToString();
            Dictionary<string, string> result = PostWebRequest("deactivate", args);
            int status = 0;
            if (result.ContainsKey("Status"))
            {
                int.TryParse(result["Status"], out status);
            }
            // The local license expires whatever the server answers. The result is true only when
            // Status is 1.
            s_activeDaysRemaining = 0;
            s_state = State.Expired;
            return (1 == status);
        }

        public static bool Register(string first, string last, string email, string activationCode)
        {
            return Register(first, last, email, activationCode, LicenseID);
        }

        public static bool Register(string first, string last, string email, string activationCode, int licenseID)
        {
            log.DebugFormat("licenseID={0}", licenseID);
            log.DebugFormat("first={0}", first);
            log.DebugFormat("last={0}", last);
            log.DebugFormat("email={0}", email);
            log.DebugFormat("activationCode provided={0}", !string.IsNullOrEmpty(activationCode));

            // When the activation code has reached its license limit, the registration is still
            // sent but without a code.
            if (!string.IsNullOrEmpty(activationCode) && MaximumActiveLicensesUsed(activationCode))
            {
                log.Debug("AllowActivate is false");
                activationCode = string.Empty;
            }

            _firstName = first;
            _lastName = last;
            _email = email;
            _activationCode = activationCode;

            // '/' separates key=value pairs in the request. Only the copies sent are changed, and
            // the stored names keep the original characters.
            first = first.Replace('/', '_');
            last = last.Replace('/', '_');
            email = email.Replace('/', '_');

            Dictionary<string, string> args = new Dictionary<string, string>();
            args["LicenseID"] = licenseID.ToString();
            args["First"] = first;
            args["Last"] = last;
            args["Email"] = email;
            if (!string.IsNullOrEmpty(activationCode)) { args["ActivationCode"] = activationCode; }
            Dictionary<string, string> result = PostWebRequest("register", args);

            log.DebugFormat("result={0}", result);

            if (0 < result.Count)
            {
                s_options["registrationSubmitted"] = true;
                log.Debug("SubmitRegistration succeeded");
                if (0 < _activationCode.Length)
                {
                    // The validation runs with the connect dialog suppressed, and the user's
                    // setting is put back afterwards.
                    bool show = (bool)s_options["showConnectToServerConfirmationDialog"];
                    s_options["showConnectToServerConfirmationDialog"] = false;
                    ValidateLicense();
                    s_options["showConnectToServerConfirmationDialog"] = show;
                }

                Save();
                // A server check is forced so the submitted registration takes effect right away.
                ValidateLicense(true);

                return true;
            }
            else
            {
                log.Debug("SubmitRegistration failed");
            }
            return false;
        }

        public static Dictionary<string, string> RunQuery(string query)
        {
            string url = "http://www.vendor.example/activation/run_query.php/[sngwiz]";
            return PostWebRequest(url, query);
        }
        public static Dictionary<string, string> PostWebRequest(string command, Dictionary<string, string> args)
        {
            StringBuilder sb = new StringBuilder();
            // Keys and values must not contain '/' or '=', or the pairs would be split apart
            // differently.
            foreach (string key in args.Keys)
            {
                if (0 < sb.Length)
                    sb.Append("/");
                sb.Append(key + "=" + args[key]);
            }
            string url = "http://www.vendor.example/activation/" + command + ".php/[sngwiz]";
            return PostWebRequest(url, sb.ToString());
        }

        private static Dictionary<string, string> PostWebRequest(string url, string args)
        {
            string buffer = PostWebRequest2(url, args);
            Dictionary<string, string> items = new Dictionary<string, string>();
            // Replies use '/' or '|' between pairs. Any piece that is not exactly one key=value,
            // including a value containing '=', is dropped.
            string[] lines = buffer.Split(new char[] { '/', '|' });
            foreach (string line in lines)
            {
                string[] tokens = line.Split(new char[] { '=' });
                if (2 == tokens.Length)
                {
                    items[tokens[0]] = tokens[1];
                }
            }

            // Replies with more than two items must carry Year, Month and Day, or this throws.
            // Those keys are removed before the reply is returned. Replies with two or fewer items
            // are returned unchanged.
            if (2 < items.Count)
            {
                int year = int.Parse(items["Year"]);
                items.Remove("Year");
                int month = int.Parse(items["Month"]);
                items.Remove("Month");
                int day = int.Parse(items["Day"]);
                items.Remove("Day");
                s_serverDate = new DateTime(year, month, day);
                log.DebugFormat("serverDate={0}", s_serverDate.ToShortDateString());
                log.DebugFormat("now={0}", DateTime.Now.ToShortDateString());
                TimeSpan ts = s_serverDate - DateTime.Now;
                log.DebugFormat("ts.days={0}", ts.Days.ToString());
                // The server date is midnight, and TimeSpan.Days truncates. A local clock three
                // days and some hours ahead gives -3 and sets SystemClock, and ValidateLicense
                // then expires the license.
                if (2 < Math.Abs(ts.Days))
                {
                    log.Debug("System clock error");
                    s_errorCode = ErrorCode.SystemClock;
                }
            }
            return items;
        }
        private static string PostWebRequest2(string url, string args)
        {
            try
            {
                // Make the output stream and data holder
                StringBuilder sb = new StringBuilder();
                Byte[] buffer = new Byte[8192];

                string cmd = Crypto.Encrypt(args);
                // Any '/' in the encrypted text is replaced so it does not add extra path segments
                // to the URL.
                cmd = cmd.Replace("/", "[slash]");
                cmd = url + cmd;
                log.DebugFormat("cmd='{0}'", cmd);

                // Create a new 'HttpWebRequest' Object to the specified URL. 
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(cmd);
                // The no-cache headers keep proxies from answering with an earlier reply.
                myHttpWebRequest.Headers.Set("pragma", "no-cache");
                myHttpWebRequest.Headers.Set("cache-control", "no-cache");

                log.Debug("before GetResponse");
                HttpWebResponse myWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                log.Debug("before GetResponseStream");
                Stream ReceiveStream = myWebResponse.GetResponseStream();
                log.DebugFormat("resStream={0}", ReceiveStream.ToString());
                string strTemp;
                int count;

                do
                {
                    log.Debug("before Read");
                    // The response is read until Read returns 0, and every chunk is decoded as
                    // ASCII.
                    count = ReceiveStream.Read(buffer, 0, buffer.Length);
                    log.DebugFormat("count={0}", count);

                    if (count != 0)
                    {
                        strTemp = Encoding.ASCII.GetString(buffer, 0, count);
                        sb.Append(strTemp);
                    }

                } while (count > 0);

                log.DebugFormat("sb='{0}'", sb.ToString().Trim());
                string response = Crypto.Decrypt(sb.ToString().Trim());
                log.DebugFormat("buffer={0}", response);
                return response;
            }
            catch (Exception ex)
            {
                // Every failure gives an empty string, which the caller parses into an empty
                // dictionary.
                s_errorCode = ErrorCode.ServerConnection;
                log.Error(ex.Message);
            }
            return string.Empty;
        }

        private static string PostWebRequestOld(string args)
        {
            string url = "http://www.vendor.example/query/license.php/[start]";

            try
            {
                // Make the output stream and data holder
                StringBuilder sb = new StringBuilder();
                Byte[] buffer = new Byte[8192];

                string cmd = Crypto.Encrypt(args);
                cmd = cmd.Replace("/", "[slash]");
                cmd = url + "/" + cmd;
                log.DebugFormat("cmd='{0}'", cmd);

                // Create a new 'HttpWebRequest' Object to the specified URL. 
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(cmd);
                myHttpWebRequest.Headers.Set("pragma", "no-cache");
                myHttpWebRequest.Headers.Set("cache-control", "no-cache");

                log.Debug("before GetResponse");
                HttpWebResponse myWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                log.Debug("before GetResponseStream");
                Stream ReceiveStream = myWebResponse.GetResponseStream();
                log.DebugFormat("resStream={0}", ReceiveStream.ToString());
                string strTemp;
                int count;

                do
                {
                    log.Debug("before Read");
                    count = ReceiveStream.Read(buffer, 0, buffer.Length);
                    log.DebugFormat("count={0}", count);

                    if (count != 0)
                    {
                        strTemp = Encoding.ASCII.GetString(buffer, 0, count);
                        sb.Append(strTemp);
                    }

                } while (count > 0);

                log.DebugFormat("sb='{0}'", sb.ToString().Trim());
                string decrypted = Crypto.Decrypt(sb.ToString().Trim());
                log.DebugFormat("buffer={0}", decrypted);
                string result = string.Empty;
                string[] results = decrypted.Trim().Split(new char[] { '/' });
                log.DebugFormat("result.Length={0}", results.Length);
                if (2 < results.Length)
                {
                    int year = int.Parse(results[0]);
                    int month = int.Parse(results[1]);
                    int day = int.Parse(results[2]);
                    s_serverDate = new DateTime(year, month, day);
                    log.DebugFormat("serverDate={0}", s_serverDate.ToShortDateString());
                    log.DebugFormat("now={0}", DateTime.Now.ToShortDateString());
                    TimeSpan ts = s_serverDate - DateTime.Now;
                    log.DebugFormat("ts.days={0}", ts.Days.ToString());
                    if (2 < Math.Abs(ts.Days))
                    {
                        log.Debug("System clock error");
                        s_errorCode = ErrorCode.SystemClock;
                    }
                    else if (3 < results.Length)
                    {
                        result = results[3];
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                s_errorCode = ErrorCode.ServerConnection;
                log.Error(ex.Message);
            }
            return string.Empty;
        }


        public static string GetLastestRelease()
        {
            string version = string.Empty;
            try
            {
                // Create a new 'HttpWebRequest' Object to the specified URL. 
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create("http://www.vendor.example/tiki/Download");
                HttpWebResponse myWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                Stream ReceiveStream = myWebResponse.GetResponseStream();
                try
                {
                    string strTemp = null;
                    int count = 0;
                    Byte[] buffer = new Byte[8192];

                    do
                    {
                        count = ReceiveStream.Read(buffer, 0, buffer.Length);
                        if (count != 0)
                        {
                            // Kept whole, as the closing tag after the version may come in a later read.
                            strTemp += Encoding.ASCII.GetString(buffer, 0, count);
                            int pos = -1;
                            if ((0 < (pos = strTemp.IndexOf("Version:"))) && (0 <= strTemp.IndexOf('<', pos + 8)))
                            {
                                // The value starts nine characters after "Version:", one character
                                // past the label, and runs up to the next '<'.
                                version = strTemp.Substring(pos + 9);
                                version = version.Substring(0, version.IndexOf('<'));
                                break;
                            }
                        }

                    } while (count > 0);
                }
                finally
                {
                    ReceiveStream.Close();
                    myWebResponse.Close();
                }

            }
            catch (Exception)
            {
            }
            // Any network or parse failure returns an empty string.
            return version;
        }
    }
}
