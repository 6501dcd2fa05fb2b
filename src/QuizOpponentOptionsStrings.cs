using BradeBex.Localization;

namespace BradeBex
{
    /// <summary>
    /// Display labels for the opponent quiz settings. Each property starts from its LocalizedString
    /// default text.
    /// </summary>
    public class QuizOpponentOptionsStrings : ILocalizable
    {
        static QuizOpponentOptionsStrings _instance;

        public static QuizOpponentOptionsStrings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new QuizOpponentOptionsStrings();
                }
                return _instance;
            }
        }

        #region Constructor(s)
        public QuizOpponentOptionsStrings()
        {
            Localizer.SetDefaults(this);
        }
        #endregion

        #region ILocalizable Members

        /// <summary>
        /// The prefix "3." makes this the last of the three quiz categories.
        /// </summary>
        [LocalizedString(DefaultValue = "3. Opponents")]
        public string Category
        {
            get;
            set;
        }

        /// <summary>
        /// The choices are Tight, Average and Loose.
        /// </summary>
        [LocalizedString(DefaultValue = "Opponent model")]
        public string OpponentModel
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The hand ranges that opponents push and call with.")]
        public string OpponentModelDescription
        {
            get;
            set;
        }

        /// <summary>
        /// The choices are Any, Push and Call, the Description texts of OpponentPreviousActionEnum.
        /// </summary>
        [LocalizedString(DefaultValue = "Opponent previous action")]
        public string OpponentPreviousAction
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "What an opponent did before the hero acts.")]
        public string OpponentPreviousActionDescription
        {
            get;
            set;
        }

        /// <summary>
        /// The same stack list as the hero uses, in big blinds, where 0 on the maximum means no
        /// limit.
        /// </summary>
        [LocalizedString(DefaultValue = "Minimum opponent stack")]
        public string MinimumOpponentStack
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "An opponent's smallest stack, in big blinds.")]
        public string MinimumOpponentStackDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum opponent stack")]
        public string MaximumOpponentStack
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "An opponent's largest stack, in big blinds. 0 means no limit.")]
        public string MaximumOpponentStackDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Every range setting offers 0 to 100 percent in steps of 5, and typed values are also
        /// accepted.
        /// </summary>
        [LocalizedString(DefaultValue = "Minimum opponent push range")]
        public string MinimumOpponentPushRange
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The tightest range an opponent pushes with, in percent of hands.")]
        public string MinimumOpponentPushRangeDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum opponent push range")]
        public string MaximumOpponentPushRange
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The loosest range an opponent pushes with, in percent of hands.")]
        public string MaximumOpponentPushRangeDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Minimum opponent call range")]
        public string MinimumOpponentCallRange
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The tightest range an opponent calls a push with, in percent of hands.")]
        public string MinimumOpponentCallRangeDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum opponent call range")]
        public string MaximumOpponentCallRange
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The loosest range an opponent calls a push with, in percent of hands.")]
        public string MaximumOpponentCallRangeDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Spelled "OverCall" here but "Overcall" in the maximum pair; any lookup by property name
        /// has to match each spelling exactly.
        /// </summary>
        [LocalizedString(DefaultValue = "Minimum opponent overcall range")]
        public string MinimumOpponentOverCallRange
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The tightest range an opponent calls two pushes with, in percent of hands.")]
        public string MinimumOpponentOverCallRangeDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum opponent overcall range")]
        public string MaximumOpponentOvercallRange
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The loosest range an opponent calls two pushes with, in percent of hands.")]
        public string MaximumOpponentOvercallRangeDescription
        {
            get;
            set;
        }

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
