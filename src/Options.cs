using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace BradeBex
{
    /// <summary>
    /// A set of named option values. Subclasses load them from and save them to the user's
    /// settings; the keys below name the values that QuizOptions keeps.
    /// </summary>
    public class Options
    {
        public const string ANY = "Any";

        #region Keys
        protected const string quizHeroAction = "quizHeroAction";
        protected const string quizBlindLevelMax = "quizBlindLevelMax";
        protected const string quizBlindLevelMin = "quizBlindLevelMin";
        protected const string quizDifficulty = "quizDifficulty";
        protected const string quizEquityModel = "quizEquityModel";
        protected const string quizReviewMode = "quizReviewMode";
        protected const string quizStackRoundOff = "quizStackRoundOff";
        protected const string quizHeroPosition = "quizHeroPosition";
        protected const string quizHeroStackMax = "quizHeroStackMax";
        protected const string quizHeroStackMin = "quizHeroStackMin";
        protected const string quizMaximumPlayers = "quizMaximumPlayers";
        protected const string quizMinimumPlayers = "quizMinimumPlayers";
        protected const string quizAnswerMode = "quizAnswerMode";
        protected const string quizOpponentCallRangeMax = "quizOpponentCallRangeMax";
        protected const string quizOpponentCallRangeMin = "quizOpponentCallRangeMin";
        protected const string quizOpponentPreviousAction = "quizOpponentPreviousAction";
        protected const string quizOpponentOpenRangeMax = "quizOpponentOpenRangeMax";
        protected const string quizOpponentOpenRangeMin = "quizOpponentOpenRangeMin";
        protected const string quizOpponentOvercallRangeMax = "quizOpponentOvercallRangeMax";
        protected const string quizOpponentOvercallRangeMin = "quizOpponentOvercallRangeMin";
        protected const string quizOpponentStackMax = "quizOpponentStackMax";
        protected const string quizOpponentStackMin = "quizOpponentStackMin";
        protected const string quizOpponentModel = "quizOpponentModel";
        protected const string quizPokerSite = "quizPokerSite";
        protected const string quizTournamentStructure = "quizTournamentStructure";
        #endregion

        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public virtual object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        /// <summary>
        /// The [Description] text of an enum value, or its name when it has none. Throws
        /// ArgumentException for a value that the enum doesn't define.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            if (!Enum.IsDefined(value.GetType(), value))
            {
                throw new ArgumentException("Undefined enum value " + value.ToString());
            }
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return (attributes.Length > 0) ? attributes[0].Description : value.ToString();
        }
    }

    /// <summary>
    /// The program's own options. Each key reads and writes the user setting of the same name,
    /// so a value written here is the value that Properties.Settings.Default holds.
    /// </summary>
    public class AppOptions : Options
    {
        public const string registrationSubmitted = "registrationSubmitted";
        public const string showConnectToServerConfirmationDialog = "showConnectToServerConfirmationDialog";

        public override object this[string key]
        {
            get { return Properties.Settings.Default[SettingName(key)]; }
            set { Properties.Settings.Default[SettingName(key)] = value; }
        }

        public void Save()
        {
            Properties.Settings.Default.Save();
        }

        private static string SettingName(string key)
        {
            return char.ToUpper(key[0]) + key.Substring(1);
        }
    }
}
