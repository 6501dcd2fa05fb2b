using BradeBex.Localization;

namespace BradeBex
{
    /// <summary>
    /// Display labels for the general quiz settings. Each property starts from its LocalizedString
    /// default text.
    /// </summary>
    public class QuizGeneralOptionsStrings : ILocalizable
    {
        static QuizGeneralOptionsStrings _instance;

        public static QuizGeneralOptionsStrings Instance
        {
            get
            {
                // The constructor, and with it Localizer.SetDefaults, runs only the first time
                // Instance is read.
                if (_instance == null)
                {
                    _instance = new QuizGeneralOptionsStrings();
                }
                return _instance;
            }
        }

        #region Constructor(s)
        /// <summary>
        /// Public, so other instances can be made; each new one starts again from the default
        /// texts.
        /// </summary>
        public QuizGeneralOptionsStrings()
        {
            Localizer.SetDefaults(this);
        }
        #endregion

        #region ILocalizable Members

        /// <summary>
        /// The number prefix puts this category first when the grid sorts categories by name.
        /// </summary>
        [LocalizedString(DefaultValue = "1. General")]
        public string Category
        {
            get;
            set;
        }

        /// <summary>
        /// Each label has a partner property whose name adds "Description" and which holds the
        /// label's help text.
        /// </summary>
        [LocalizedString(DefaultValue = "Poker site")]
        public string PokerSite
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The poker site whose tournament structures the quiz uses.")]
        public string PokerSiteDescription
        {
            get;
            set;
        }

        /// <summary>
        /// The structures offered depend on the poker site that is chosen.
        /// </summary>
        [LocalizedString(DefaultValue = "Tournament structure")]
        public string TournamentStructure
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The tournament structure that sets the starting chips, seats and blind levels.")]
        public string TournamentStructureDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Difficulty")]
        public string Difficulty
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "How close the quiz decisions are.")]
        public string DifficultyDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Equity model")]
        public string EquityModel
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The model that turns chip stacks into tournament equity.")]
        public string EquityModelDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Review mode")]
        public string ReviewMode
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Which answered questions are shown again for review.")]
        public string ReviewModeDescription
        {
            get;
            set;
        }

        /// <summary>
        /// The choices are the StackRoundOffEnum values: None, BigBlind and FiveBigBlinds.
        /// </summary>
        [LocalizedString(DefaultValue = "Stack round off")]
        public string StackRoundOff
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "How the quiz rounds the stack sizes it shows.")]
        public string StackRoundOffDescription
        {
            get;
            set;
        }

        /// <summary>
        /// The minimum and maximum player settings share one list, running from the structure's
        /// minimum to its seat count.
        /// </summary>
        [LocalizedString(DefaultValue = "Minimum players")]
        public string MinimumPlayers
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The fewest players left at the table.")]
        public string MinimumPlayersDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum players")]
        public string MaximumPlayers
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The most players left at the table.")]
        public string MaximumPlayersDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Both blind level settings share one list, which starts with "Any".
        /// </summary>
        [LocalizedString(DefaultValue = "Minimum blind level")]
        public string MinimumBlindLevel
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The lowest blind level of a quiz question.")]
        public string MinimumBlindLevelDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum blind level")]
        public string MaximumBlindLevel
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The highest blind level of a quiz question.")]
        public string MaximumBlindLevelDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing needs preparing before the texts are set or applying after; the properties are
        /// read directly.
        /// </summary>
        public void OnBeginLocalize()
        {
            // No actions needed here
        }

        public void OnEndLocalize()
        {
            // No actions needed here
        }

        #endregion
    }
}
