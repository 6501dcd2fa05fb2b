using System.Configuration;

namespace BradeBex.Properties
{
    /// <summary>
    /// The user's settings. Each quiz default mirrors the [DefaultValue] of the matching
    /// QuizOptions property, with hand ranges kept as fractions.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance, wrapped by Synchronized so access from several threads is
        /// serialized.
        /// </summary>
        private static Settings s_default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_default; }
        }

        #region Quiz Mode
        /// <summary>
        /// Choices are stored as numbers, not names. 0 is the default choice.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizHeroAction
        {
            get { return (int)this["QuizHeroAction"]; }
            set { this["QuizHeroAction"] = value; }
        }

        /// <summary>
        /// "Any" is not written small/big. Level.Compare would throw FormatException on it, and
        /// GetLevel finds no level for it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Any")]
        public string QuizBlindLevelMax
        {
            get { return (string)this["QuizBlindLevelMax"]; }
            set { this["QuizBlindLevelMax"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("Any")]
        public string QuizBlindLevelMin
        {
            get { return (string)this["QuizBlindLevelMin"]; }
            set { this["QuizBlindLevelMin"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizDifficulty
        {
            get { return (int)this["QuizDifficulty"]; }
            set { this["QuizDifficulty"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizEquityModel
        {
            get { return (int)this["QuizEquityModel"]; }
            set { this["QuizEquityModel"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizReviewMode
        {
            get { return (int)this["QuizReviewMode"]; }
            set { this["QuizReviewMode"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizStackRoundOff
        {
            get { return (int)this["QuizStackRoundOff"]; }
            set { this["QuizStackRoundOff"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizHeroPosition
        {
            get { return (int)this["QuizHeroPosition"]; }
            set { this["QuizHeroPosition"] = value; }
        }

        /// <summary>
        /// With the maximum at 100 and the minimum at 0, the default filter spans the whole range.
        /// Keep the minimum at or below the maximum.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("100")]
        public int QuizHeroStackMax
        {
            get { return (int)this["QuizHeroStackMax"]; }
            set { this["QuizHeroStackMax"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizHeroStackMin
        {
            get { return (int)this["QuizHeroStackMin"]; }
            set { this["QuizHeroStackMin"] = value; }
        }

        /// <summary>
        /// The default minimum of 2 stays at or below this maximum of 4.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("4")]
        public int QuizMaximumPlayers
        {
            get { return (int)this["QuizMaximumPlayers"]; }
            set { this["QuizMaximumPlayers"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("2")]
        public int QuizMinimumPlayers
        {
            get { return (int)this["QuizMinimumPlayers"]; }
            set { this["QuizMinimumPlayers"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizAnswerMode
        {
            get { return (int)this["QuizAnswerMode"]; }
            set { this["QuizAnswerMode"] = value; }
        }

        /// <summary>
        /// Ranges are fractions: 1 is the whole range and 0 is none. The default filter is 0 to 1.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public double QuizOpponentCallRangeMax
        {
            get { return (double)this["QuizOpponentCallRangeMax"]; }
            set { this["QuizOpponentCallRangeMax"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double QuizOpponentCallRangeMin
        {
            get { return (double)this["QuizOpponentCallRangeMin"]; }
            set { this["QuizOpponentCallRangeMin"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizOpponentPreviousAction
        {
            get { return (int)this["QuizOpponentPreviousAction"]; }
            set { this["QuizOpponentPreviousAction"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public double QuizOpponentOpenRangeMax
        {
            get { return (double)this["QuizOpponentOpenRangeMax"]; }
            set { this["QuizOpponentOpenRangeMax"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double QuizOpponentOpenRangeMin
        {
            get { return (double)this["QuizOpponentOpenRangeMin"]; }
            set { this["QuizOpponentOpenRangeMin"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("1")]
        public double QuizOpponentOvercallRangeMax
        {
            get { return (double)this["QuizOpponentOvercallRangeMax"]; }
            set { this["QuizOpponentOvercallRangeMax"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double QuizOpponentOvercallRangeMin
        {
            get { return (double)this["QuizOpponentOvercallRangeMin"]; }
            set { this["QuizOpponentOvercallRangeMin"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("100")]
        public int QuizOpponentStackMax
        {
            get { return (int)this["QuizOpponentStackMax"]; }
            set { this["QuizOpponentStackMax"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int QuizOpponentStackMin
        {
            get { return (int)this["QuizOpponentStackMin"]; }
            set { this["QuizOpponentStackMin"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("Average")]
        public string QuizOpponentModel
        {
            get { return (string)this["QuizOpponentModel"]; }
            set { this["QuizOpponentModel"] = value; }
        }

        /// <summary>
        /// Used as a site ID. GetTournamentStructures returns an empty list for a name not in
        /// PokerSites.xml.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("PokerStars")]
        public string QuizPokerSite
        {
            get { return (string)this["QuizPokerSite"]; }
            set { this["QuizPokerSite"] = value; }
        }

        /// <summary>
        /// Paired with the default site, so this name must be one of that site's structures.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("PokerStars No Limit Hold'em Full Table")]
        public string QuizTournamentStructure
        {
            get { return (string)this["QuizTournamentStructure"]; }
            set { this["QuizTournamentStructure"] = value; }
        }
        #endregion

        #region License
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool RegistrationSubmitted
        {
            get { return (bool)this["RegistrationSubmitted"]; }
            set { this["RegistrationSubmitted"] = value; }
        }

        /// <summary>
        /// Defaults to True, so the confirmation dialog is shown until this setting is cleared.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowConnectToServerConfirmationDialog
        {
            get { return (bool)this["ShowConnectToServerConfirmationDialog"]; }
            set { this["ShowConnectToServerConfirmationDialog"] = value; }
        }
        #endregion
    }
}
