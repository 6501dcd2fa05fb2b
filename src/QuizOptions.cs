/*
 * Quiz-mode settings live in the base class's indexed store, are copied in from and back out to
 * the application settings, and are shown in a property grid through localized attributes and
 * custom converters. The constructor stores the poker site manager and the app options in static
 * fields and then calls Load. Load copies each setting into the store, works out a missing poker
 * site from the front of the tournament structure name, publishes the instance through
 * StaticOptions and normalizes everything with Validate. Grid edits pass through the property
 * setters; PropertyChanged then puts back values that break range rules and calls Validate again.
 * CurrentTournamentStruture turns the stored site and structure name into a structure object,
 * which blind-level snapping and the big-blind bounds both use.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Windows.Forms;

using BradeBex.Localization;
using System.Collections.Generic;

namespace BradeBex
{
    /// <summary>
    /// The grid's type converter is PropertySorter, and each property carries a PropertyOrder
    /// number within its category. DefaultProperty names TournamentStructure as the grid's default
    /// property.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [DefaultProperty("TournamentStructure")]
    public class QuizOptions : Options
    {
        /// <summary>
        /// One logger serves Load, Save and DumpToLog. It is obtained with the AppOptions type, so
        /// its messages appear under that type's logger name, not this class's.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AppOptions));

        /// <summary>
        /// Null until the first Load finishes its settings copy. After that it points at the most
        /// recently loaded instance.
        /// </summary>
        public static QuizOptions StaticOptions = null;

        /// <summary>
        /// These static fields are set by every constructor call, so a second instance replaces
        /// them for all instances. Load, the PokerSite setter and CurrentTournamentStruture all
        /// read them.
        /// </summary>
        public static IPokerSiteManager s_pokerSiteManager = null;
        internal static Options s_appOptions = null;

        /// <summary>
        /// Used as the DefaultValue of PokerSite and as the site Load falls back to when the saved
        /// site is empty.
        /// </summary>
        private const string DEFAULT_POKER_SITE = "PokerStars";
        /// <summary>
        /// Used as the DefaultValue of TournamentStructure and as the preferred fallback in
        /// CurrentTournamentStruture when the stored name matches none of the site's structures.
        /// </summary>
        private const string DEFAULT_TOURNAMENT_STRUCTURE = "PokerStars No Limit Hold'em Full Table";

        #region Constructors
        /// <summary>
        /// The statics must be assigned before Load runs. Load enumerates
        /// s_pokerSiteManager.PokerSiteIDs, and Validate calls CurrentTournamentStruture, which
        /// asks the manager for structures.
        /// </summary>
        public QuizOptions(IPokerSiteManager pokerSiteManger, Options appOptions)
        {
            s_pokerSiteManager = pokerSiteManger;
            s_appOptions = appOptions;
            Load();
        }
        #endregion

        #region Load and Save
        /// <summary>
        /// The order is fixed: copy the raw settings, repair the site, publish the instance,
        /// normalize, then log. Validate's returned warning text is discarded here.
        /// </summary>
        public void Load()
        {
            #region Quiz Mode
            // The boxed type each key holds comes from the settings type: int for enums, stacks
            // and player counts, string for blind levels, site and structure, and double for
            // ranges. The property getters and Save cast to exactly these types.
            this[quizHeroAction] = Properties.Settings.Default.QuizHeroAction;
            this[quizBlindLevelMax] = Properties.Settings.Default.QuizBlindLevelMax;
            this[quizBlindLevelMin] = Properties.Settings.Default.QuizBlindLevelMin;
            this[quizDifficulty] = Properties.Settings.Default.QuizDifficulty;
            this[quizEquityModel] = Properties.Settings.Default.QuizEquityModel;
            this[quizReviewMode] = Properties.Settings.Default.QuizReviewMode;
            this[quizStackRoundOff] = Properties.Settings.Default.QuizStackRoundOff;
            this[quizHeroPosition] = Properties.Settings.Default.QuizHeroPosition;
            this[quizHeroStackMax] = Properties.Settings.Default.QuizHeroStackMax;
            this[quizHeroStackMin] = Properties.Settings.Default.QuizHeroStackMin;
            this[quizMaximumPlayers] = Properties.Settings.Default.QuizMaximumPlayers;
            this[quizMinimumPlayers] = Properties.Settings.Default.QuizMinimumPlayers;
            this[quizAnswerMode] = Properties.Settings.Default.QuizAnswerMode;
            this[quizOpponentCallRangeMax] = Properties.Settings.Default.QuizOpponentCallRangeMax;
            this[quizOpponentCallRangeMin] = Properties.Settings.Default.QuizOpponentCallRangeMin;
            this[quizOpponentPreviousAction] = Properties.Settings.Default.QuizOpponentPreviousAction;
            this[quizOpponentOpenRangeMax] = Properties.Settings.Default.QuizOpponentOpenRangeMax;
            this[quizOpponentOpenRangeMin] = Properties.Settings.Default.QuizOpponentOpenRangeMin;
            this[quizOpponentOvercallRangeMax] = Properties.Settings.Default.QuizOpponentOvercallRangeMax;
            this[quizOpponentOvercallRangeMin] = Properties.Settings.Default.QuizOpponentOvercallRangeMin;
            this[quizOpponentStackMax] = Properties.Settings.Default.QuizOpponentStackMax;
            this[quizOpponentStackMin] = Properties.Settings.Default.QuizOpponentStackMin;
            this[quizOpponentModel] = Properties.Settings.Default.QuizOpponentModel;
            this[quizPokerSite] = Properties.Settings.Default.QuizPokerSite;
            this[quizTournamentStructure] = Properties.Settings.Default.QuizTournamentStructure;

            // Attempt to remove site from the tournament structure if it exists there.
            if (string.IsNullOrEmpty(this[quizPokerSite].ToString()))
            {
                // The default site is set before the loop. If no site ID starts the structure
                // name, the site stays at the default and the structure name is left unchanged.
                this[quizPokerSite] = DEFAULT_POKER_SITE;
                foreach (string pokerSiteName in s_pokerSiteManager.PokerSiteIDs)
                {
                    // The prefix test ignores case, and the first matching ID in enumeration order
                    // wins. For example, if "PokerStars" is a listed ID, the name "PokerStars No
                    // Limit Hold'em Full Table" sets the site to "PokerStars".
                    if(this[quizTournamentStructure].ToString().ToLower().StartsWith(pokerSiteName.ToLower()))
                    {
                        this[quizPokerSite] = pokerSiteName;
                        // The added 1 also drops the single character after the site name, so the
                        // example above leaves "No Limit Hold'em Full Table".
                        this[quizTournamentStructure] = this[quizTournamentStructure].ToString().Substring(pokerSiteName.Length + 1);
                        break;
                    }
                }
            }

            // This is assigned before Validate, so the static already refers to this instance
            // while Validate rewrites its values.
            StaticOptions = this;

            // Here Validate snaps the structure name and the blind levels to real entries and
            // lowers any minimum that exceeds its maximum.
            Validate();
            #endregion

            log.Debug("Load");
            DumpToLog();
        }

        /// <summary>
        /// Save only writes into the in-memory Properties.Settings.Default object. Nothing in this
        /// method calls that object's Save.
        /// </summary>
        public void Save()
        {
            #region Quiz Mode
            // Each cast must match the boxed type in the store, or it throws InvalidCastException.
            // For example, MinimumPlayers stores the result of int.Parse, so the (int) cast holds.
            // The range setters store 0.01 * value, which is a double.
            Properties.Settings.Default.QuizHeroAction = (int)this[quizHeroAction];
            Properties.Settings.Default.QuizBlindLevelMax = (string)this[quizBlindLevelMax];
            Properties.Settings.Default.QuizBlindLevelMin = (string)this[quizBlindLevelMin];
            Properties.Settings.Default.QuizDifficulty = (int)this[quizDifficulty];
            Properties.Settings.Default.QuizEquityModel = (int)this[quizEquityModel];
            Properties.Settings.Default.QuizReviewMode = (int)this[quizReviewMode];
            Properties.Settings.Default.QuizStackRoundOff = (int)this[quizStackRoundOff];
            Properties.Settings.Default.QuizHeroPosition = (int)this[quizHeroPosition];
            Properties.Settings.Default.QuizHeroStackMax = (int)this[quizHeroStackMax];
            Properties.Settings.Default.QuizHeroStackMin = (int)this[quizHeroStackMin];
            Properties.Settings.Default.QuizMaximumPlayers = (int)this[quizMaximumPlayers];
            Properties.Settings.Default.QuizMinimumPlayers = (int)this[quizMinimumPlayers];
            Properties.Settings.Default.QuizAnswerMode = (int)this[quizAnswerMode];
            Properties.Settings.Default.QuizOpponentCallRangeMax = (double)this[quizOpponentCallRangeMax];
            Properties.Settings.Default.QuizOpponentCallRangeMin = (double)this[quizOpponentCallRangeMin];
            Properties.Settings.Default.QuizOpponentPreviousAction = (int)this[quizOpponentPreviousAction];
            Properties.Settings.Default.QuizOpponentOpenRangeMax = (double)this[quizOpponentOpenRangeMax];
            Properties.Settings.Default.QuizOpponentOpenRangeMin = (double)this[quizOpponentOpenRangeMin];
            Properties.Settings.Default.QuizOpponentOvercallRangeMax = (double)this[quizOpponentOvercallRangeMax];
            Properties.Settings.Default.QuizOpponentOvercallRangeMin = (double)this[quizOpponentOvercallRangeMin];
            Properties.Settings.Default.QuizOpponentStackMax = (int)this[quizOpponentStackMax];
            Properties.Settings.Default.QuizOpponentStackMin = (int)this[quizOpponentStackMin];
            Properties.Settings.Default.QuizOpponentModel = (string)this[quizOpponentModel];
            Properties.Settings.Default.QuizPokerSite = (string)this[quizPokerSite];
            Properties.Settings.Default.QuizTournamentStructure = (string)this[quizTournamentStructure];

            #endregion

            log.Debug("Save");
            DumpToLog();
        }

        /// <summary>
        /// Writes one debug line per key. ToString is called on each stored value, so each key must
        /// hold a non-null value by the time Load or Save calls this.
        /// </summary>
        private void DumpToLog()
        {
            log.DebugFormat("quizHeroAction={0}", this[quizHeroAction].ToString());
            log.DebugFormat("quizBlindLevelMax={0}", this[quizBlindLevelMax].ToString());
            log.DebugFormat("quizBlindLevelMin={0}", this[quizBlindLevelMin].ToString());
            log.DebugFormat("quizDifficulty={0}", this[quizDifficulty].ToString());
            log.DebugFormat("quizEquityModel={0}", this[quizEquityModel].ToString());
            log.DebugFormat("quizReviewMode={0}", this[quizReviewMode].ToString());
            log.DebugFormat("quizStackRoundOff={0}", this[quizStackRoundOff].ToString());
            log.DebugFormat("quizHeroPosition={0}", this[quizHeroPosition].ToString());
            log.DebugFormat("quizHeroStackMax={0}", this[quizHeroStackMax].ToString());
            log.DebugFormat("quizHeroStackMin={0}", this[quizHeroStackMin].ToString());
            log.DebugFormat("quizMaximumPlayers={0}", this[quizMaximumPlayers].ToString());
            log.DebugFormat("quizMinimumPlayers={0}", this[quizMinimumPlayers].ToString());
            log.DebugFormat("quizAnswerMode={0}", this[quizAnswerMode].ToString());
            log.DebugFormat("quizOpponentCallRangeMax={0}", this[quizOpponentCallRangeMax].ToString());
            log.DebugFormat("quizOpponentCallRangeMin={0}", this[quizOpponentCallRangeMin].ToString());
            log.DebugFormat("quizOpponentPreviousAction={0}", this[quizOpponentPreviousAction].ToString());
            log.DebugFormat("quizOpponentOpenRangeMax={0}", this[quizOpponentOpenRangeMax].ToString());
            log.DebugFormat("quizOpponentOpenRangeMin={0}", this[quizOpponentOpenRangeMin].ToString());
            log.DebugFormat("quizOpponentOvercallRangeMax={0}", this[quizOpponentOvercallRangeMax].ToString());
            log.DebugFormat("quizOpponentOvercallRangeMin={0}", this[quizOpponentOvercallRangeMin].ToString());
            log.DebugFormat("quizOpponentStackMax={0}", this[quizOpponentStackMax].ToString());
            log.DebugFormat("quizOpponentStackMin={0}", this[quizOpponentStackMin].ToString());
            log.DebugFormat("quizOpponentModel={0}", this[quizOpponentModel].ToString());
            log.DebugFormat("quizPokerSite={0}", this[quizPokerSite].ToString());
            log.DebugFormat("quizTournamentStructure={0}", this[quizTournamentStructure].ToString());
        }
        #endregion

        /// <summary>
        /// These resource keys go to LocalizedCategory and split the grid into general, hero and
        /// opponent groups. The other localized attributes take keys in the same dotted form.
        /// </summary>
        private const string CATEGORY_General = "QuizGeneralOptionsStrings.Category";
        private const string CATEGORY_Hero = "QuizHeroOptionsStrings.Category";
        private const string CATEGORY_Opponent = "QuizOpponentOptionsStrings.Category";

        #region General Quiz Mode Options
        [DefaultValue(DEFAULT_POKER_SITE)]
        [TypeConverter(typeof(QuizPokerSiteIDConverter))]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.PokerSite")]
        [LocalizedDescription("QuizGeneralOptionsStrings.PokerSiteDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(10)]
        public string PokerSite
        {
            // The site is stored and returned as plain text. QuizPokerSiteIDConverter supplies the
            // grid's handling of it.
            get { return this[quizPokerSite].ToString(); }
            set
            {
                // Changing the site replaces the tournament structure with the manager's default
                // for the new site, so the stored structure name follows the site. This writes the
                // store directly, so the player-count raising in the TournamentStructure setter
                // does not run here.
                this[quizPokerSite] = value;
                this[quizTournamentStructure] = 
                    s_pokerSiteManager.GetDefaultTournamentStructure(value, s_appOptions);
            }
        }

        [DefaultValue(DEFAULT_TOURNAMENT_STRUCTURE)]
        [TypeConverter(typeof(QuizTournamentStructureConverter))]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.TournamentStructure")]
        [LocalizedDescription("QuizGeneralOptionsStrings.TournamentStructureDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(20)]
        public string TournamentStructure
        {
            get { return this[quizTournamentStructure].ToString(); }
            set
            {
                // The name is stored first so that CurrentTournamentStruture resolves it, or its
                // fallback, before the minimum player count is read.
                this[quizTournamentStructure] = value;
                // Player counts are only ever raised, never lowered. For example, if the
                // structure's minimum is 3 and the counts are "2" and "4", MinimumPlayers becomes
                // "3" and MaximumPlayers stays "4".
                int min = CurrentTournamentStruture.MinimumPlayerCount;
                if (int.Parse(MinimumPlayers) < min)
                {
                    MinimumPlayers = min.ToString();
                }
                if (int.Parse(MaximumPlayers) < min)
                {
                    MaximumPlayers = min.ToString();
                }
            }
        }

        [DefaultValue(DifficultyEnum.Easy)]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.Difficulty")]
        [LocalizedDescription("QuizGeneralOptionsStrings.DifficultyDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(30)]
        public DifficultyEnum Difficulty
        {
            // Enum options are stored as their int value to match the int settings. The cast back
            // does no checking, so a stored int outside the enum yields an unnamed enum value
            // rather than an exception.
            get { return (DifficultyEnum)this[quizDifficulty]; }
            set { this[quizDifficulty] = (int)value; }
        }

        [DefaultValue(QuizEquityModelEnum.ICM)]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.EquityModel")]
        [LocalizedDescription("QuizGeneralOptionsStrings.EquityModelDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(33)]
        public QuizEquityModelEnum EquityModel
        {
            // Same int storage and unchecked cast as Difficulty.
            get { return (QuizEquityModelEnum)this[quizEquityModel]; }
            set { this[quizEquityModel] = (int)value; }
        }

        [DefaultValue(ReviewModeEnum.NoReview)]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.ReviewMode")]
        [LocalizedDescription("QuizGeneralOptionsStrings.ReviewModeDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(35)]
        public ReviewModeEnum ReviewMode
        {
            // Same int storage and unchecked cast as Difficulty.
            get { return (ReviewModeEnum)this[quizReviewMode]; }
            set { this[quizReviewMode] = (int)value; }
        }

        [DefaultValue(StackRoundOffEnum.None)]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.StackRoundOff")]
        [LocalizedDescription("QuizGeneralOptionsStrings.StackRoundOffDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(36)]
        public StackRoundOffEnum StackRoundOff
        {
            // Same int storage and unchecked cast as Difficulty.
            get { return (StackRoundOffEnum)this[quizStackRoundOff]; }
            set { this[quizStackRoundOff] = (int)value; }
        }

        /// <summary>
        /// Exposed as a string for the converter but stored as an int, so the DefaultValue is also
        /// a string to match what the getter returns.
        /// </summary>
        [DefaultValue("2")]
        [TypeConverter(typeof(MinimumPlayerCountConverter))]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.MinimumPlayers")]
        [LocalizedDescription("QuizGeneralOptionsStrings.MinimumPlayersDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(40)]
        public string MinimumPlayers
        {
            get { return this[quizMinimumPlayers].ToString(); }
            // int.Parse throws FormatException on non-numeric text, and nothing here catches it.
            set { this[quizMinimumPlayers] = int.Parse(value); }
        }

        [DefaultValue("4")]
        [TypeConverter(typeof(MaximumPlayerCountConverter))]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.MaximumPlayers")]
        [LocalizedDescription("QuizGeneralOptionsStrings.MaximumPlayersDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(50)]
        public string MaximumPlayers
        {
            // Like MinimumPlayers, this parses on set and formats on get.
            get { return this[quizMaximumPlayers].ToString(); }
            set { this[quizMaximumPlayers] = int.Parse(value); }
        }

        /// <summary>
        /// Stored as a level description string, or as the base class's ANY value for no limit. The
        /// setter stores the text as given, and Validate later snaps it to the nearest level of the
        /// current structure.
        /// </summary>
        [DefaultValue(ANY)]
        [TypeConverter(typeof(MinimumBlindLevelConverter))]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.MinimumBlindLevel")]
        [LocalizedDescription("QuizGeneralOptionsStrings.MinimumBlindLevelDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(60)]
        public string MinimumBlindLevel
        {
            get { return this[quizBlindLevelMin].ToString(); }
            set { this[quizBlindLevelMin] = value; }
        }

        [DefaultValue(ANY)]
        [TypeConverter(typeof(MaximumBlindLevelConverter))]
        [LocalizedDisplayName("QuizGeneralOptionsStrings.MaximumBlindLevel")]
        [LocalizedDescription("QuizGeneralOptionsStrings.MaximumBlindLevelDescription")]
        [LocalizedCategory(CATEGORY_General)]
        [PropertyOrder(70)]
        public string MaximumBlindLevel
        {
            // Snapped the same way as MinimumBlindLevel whenever Validate runs.
            get { return this[quizBlindLevelMax].ToString(); }
            set { this[quizBlindLevelMax] = value; }
        }
        #endregion

        #region Hero Options
        [DefaultValue("Any")]
        [TypeConverter(typeof(HeroPositionConverter))]
        [LocalizedDisplayName("QuizHeroOptionsStrings.HeroPosition")]
        [LocalizedDescription("QuizHeroOptionsStrings.HeroPositionDescription")]
        [LocalizedCategory(CATEGORY_Hero)]
        [PropertyOrder(10)]
        public string HeroPosition
        {
            // The stored int is shown as the enum member's description text, not its name.
            get 
            {
                string result = string.Empty;
                try
                {
                    // Any exception from the cast or the description lookup makes the getter show
                    // the description of Any instead.
                    result = GetEnumDescription((HeroPositionEnum)this[quizHeroPosition]);
                }
                catch(Exception) 
                {
                    result = GetEnumDescription(HeroPositionEnum.Any);
                }
                return result;
            }
            set 
            {
                // Matching uses exact, case-sensitive equality against each member's description.
                // Text that matches no member leaves the stored position unchanged without an
                // error.
                foreach (HeroPositionEnum position in Enum.GetValues(typeof(HeroPositionEnum)))
                {
                    if (value == GetEnumDescription(position))
                    {
                        this[quizHeroPosition] = (int)position;
                        break;
                    }
                }
            }
        }

        [DefaultValue("Push or call")]
        [TypeConverter(typeof(HeroActionConverter))]
        [LocalizedDisplayName("QuizHeroOptionsStrings.HeroAction")]
        [LocalizedDescription("QuizHeroOptionsStrings.HeroActionDescription")]
        [LocalizedCategory(CATEGORY_Hero)]
        [PropertyOrder(20)]
        public string HeroAction
        {
            get 
            {
                string result = string.Empty;
                try
                {
                    // This uses the same fallback as HeroPosition, with PushOrCall as the
                    // fallback.
                    result = GetEnumDescription((HeroActionEnum)this[quizHeroAction]);
                }
                catch(Exception) 
                {
                    result = GetEnumDescription(HeroActionEnum.PushOrCall);
                }
                return result;
            }
            set 
            {
                // Only these three actions can be set. Any other text leaves the stored action
                // unchanged.
                if (value == GetEnumDescription(HeroActionEnum.PushOrCall))
                {
                    this[quizHeroAction] = (int)HeroActionEnum.PushOrCall;
                }
                else if (value == GetEnumDescription(HeroActionEnum.PushOnly))
                {
                    this[quizHeroAction] = (int)HeroActionEnum.PushOnly;
                }
                else if (value == GetEnumDescription(HeroActionEnum.CallOnly))
                {
                    this[quizHeroAction] = (int)HeroActionEnum.CallOnly;
                }
            }
        }

        [DefaultValue(0)]
        [TypeConverter(typeof(StackConverter))]
        [LocalizedDisplayName("QuizHeroOptionsStrings.MinimumHeroStack")]
        [LocalizedDescription("QuizHeroOptionsStrings.MinimumHeroStackDescription")]
        [LocalizedCategory(CATEGORY_Hero)]
        [PropertyOrder(30)]
        public int MinimumHeroStack
        {
            // PropertyChanged puts back the old value if this is negative or above a positive
            // maximum.
            get { return (int)this[quizHeroStackMin]; }
            set { this[quizHeroStackMin] = value; }
        }

        [DefaultValue(100)]
        [TypeConverter(typeof(StackConverter))]
        [LocalizedDisplayName("QuizHeroOptionsStrings.MaximumHeroStack")]
        [LocalizedDescription("QuizHeroOptionsStrings.MaximumHeroStackDescription")]
        [LocalizedCategory(CATEGORY_Hero)]
        [PropertyOrder(40)]
        public int MaximumHeroStack
        {
            // A maximum of 0 counts as unbounded in PropertyChanged, but Validate then lowers the
            // minimum to 0.
            get { return (int)this[quizHeroStackMax]; }
            set { this[quizHeroStackMax] = value; }
        }
        #endregion

        #region Opponent Options
        [DefaultValue("Average")]
        [TypeConverter(typeof(QuizOpponentModelConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.OpponentModel")]
        [LocalizedDescription("QuizOpponentOptionsStrings.OpponentModelDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(10)]
        public string OpponentModel
        {
            get
            {
                // Free text supplied by QuizOpponentModelConverter. Nothing in this class checks
                // it.
                return this[quizOpponentModel].ToString();
            }
            set { this[quizOpponentModel] = value; }
        }

        [DefaultValue("Any")]
        [TypeConverter(typeof(OpponentPreviousActionConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.OpponentPreviousAction")]
        [LocalizedDescription("QuizOpponentOptionsStrings.OpponentPreviousActionDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(20)]
        public string OpponentPreviousAction
        {
            // Display and fallback work like HeroPosition, with Any as the fallback description.
            get 
            {
                string result = string.Empty;
                try
                {
                    result = GetEnumDescription((OpponentPreviousActionEnum)this[quizOpponentPreviousAction]);
                }
                catch (Exception)
                {
                    result = GetEnumDescription(OpponentPreviousActionEnum.Any);
                }
                return result;
            }
            set 
            {
                // A linear search by exact description match. Unmatched text is ignored.
                foreach (OpponentPreviousActionEnum position in Enum.GetValues(typeof(OpponentPreviousActionEnum)))
                {
                    if (value == GetEnumDescription(position))
                    {
                        this[quizOpponentPreviousAction] = (int)position;
                        break;
                    }
                }
            }
        }

        [DefaultValue(0)]
        [TypeConverter(typeof(StackConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.MinimumOpponentStack")]
        [LocalizedDescription("QuizOpponentOptionsStrings.MinimumOpponentStackDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(30)]
        public int MinimumOpponentStack
        {
            // Range rules are the same as MinimumHeroStack, enforced in PropertyChanged.
            get { return (int)this[quizOpponentStackMin]; }
            set { this[quizOpponentStackMin] = value; }
        }

        [DefaultValue(100)]
        [TypeConverter(typeof(StackConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.MaximumOpponentStack")]
        [LocalizedDescription("QuizOpponentOptionsStrings.MaximumOpponentStackDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(40)]
        public int MaximumOpponentStack
        {
            // Range rules are the same as MaximumHeroStack.
            get { return (int)this[quizOpponentStackMax]; }
            set { this[quizOpponentStackMax] = value; }
        }


        [DefaultValue(0)]
        [TypeConverter(typeof(HandRangeConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.MinimumOpponentPushRange")]
        [LocalizedDescription("QuizOpponentOptionsStrings.MinimumOpponentPushRangeDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(50)]
        public int MinimumOpponentPushRange
        {
            // The range is stored as a fraction 0..1 and shown as a whole percent. The getter
            // rounds, so a stored 0.289 shows as 29. Setting 25 stores 0.25.
            get { return (int)Math.Round((double)this[quizOpponentOpenRangeMin] * 100.0); }
            set { this[quizOpponentOpenRangeMin] = (0.01 * value); }
        }

        [DefaultValue(100)]
        [TypeConverter(typeof(HandRangeConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.MaximumOpponentPushRange")]
        [LocalizedDescription("QuizOpponentOptionsStrings.MaximumOpponentPushRangeDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(60)]
        public int MaximumOpponentPushRange
        {
            // The conversion applies to all six range properties. Rounding matters: 0.01 * 29
            // times 100 is 28.999999999999996 in double arithmetic, so truncating would show 28
            // where Math.Round gives back 29.
            get { return (int)Math.Round((double)this[quizOpponentOpenRangeMax] * 100.0); }
            set { this[quizOpponentOpenRangeMax] = (0.01 * value); }
        }

        [DefaultValue(0)]
        [TypeConverter(typeof(HandRangeConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.MinimumOpponentCallRange")]
        [LocalizedDescription("QuizOpponentOptionsStrings.MinimumOpponentCallRangeDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(70)]
        public int MinimumOpponentCallRange
        {
            // Stored as a fraction and shown as a percent, like the push range.
            get { return (int)Math.Round((double)this[quizOpponentCallRangeMin] * 100.0); }
            set { this[quizOpponentCallRangeMin] = (0.01 * value); }
        }

        [DefaultValue(100)]
        [TypeConverter(typeof(HandRangeConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.MaximumOpponentCallRange")]
        [LocalizedDescription("QuizOpponentOptionsStrings.MaximumOpponentCallRangeDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(80)]
        public int MaximumOpponentCallRange
        {
            // The same fraction and percent conversion as MinimumOpponentCallRange.
            get { return (int)Math.Round((double)this[quizOpponentCallRangeMax] * 100.0); }
            set { this[quizOpponentCallRangeMax] = (0.01 * value); }
        }

        [DefaultValue(0)]
        [TypeConverter(typeof(HandRangeConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.MinimumOpponentOverCallRange")]
        [LocalizedDescription("QuizOpponentOptionsStrings.MinimumOpponentOverCallRangeDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(90)]
        public int MinimumOpponentOverCallRange
        {
            // The same fraction and percent conversion as the call range.
            get { return (int)Math.Round((double)this[quizOpponentOvercallRangeMin] * 100.0); }
            set { this[quizOpponentOvercallRangeMin] = (0.01 * value); }
        }

        [DefaultValue(100)]
        [TypeConverter(typeof(HandRangeConverter))]
        [LocalizedDisplayName("QuizOpponentOptionsStrings.MaximumOpponentOvercallRange")]
        [LocalizedDescription("QuizOpponentOptionsStrings.MaximumOpponentOvercallRangeDescription")]
        [LocalizedCategory(CATEGORY_Opponent)]
        [PropertyOrder(100)]
        public int MaximumOpponentOvercallRange
        {
            // The same fraction and percent conversion as MinimumOpponentOverCallRange.
            get { return (int)Math.Round((double)this[quizOpponentOvercallRangeMax] * 100.0); }
            set { this[quizOpponentOvercallRangeMax] = (0.01 * value); }
        }
        #endregion

        [Browsable(false)]
        [Category("None")]
        public TournamentStructure CurrentTournamentStruture
        {
            // Hidden from the grid. It resolves the stored name against the current site's list by
            // exact, case-sensitive ToString equality.
            get
            {
                List<TournamentStructure> structures =
                    s_pokerSiteManager.GetTournamentStructures(this[quizPokerSite].ToString());

                TournamentStructure result = null;
                TournamentStructure defaultStructure = null;
                foreach (TournamentStructure structure in structures)
                {
                    // An exact match wins at once. Otherwise the first structure is kept as the
                    // fallback, but a structure named DEFAULT_TOURNAMENT_STRUCTURE replaces it.
                    // For example, with [A, B, Default] and the stored name "X", A is taken first,
                    // B is skipped, and Default is returned.
                    if (structure.ToString() == this[quizTournamentStructure].ToString())
                    {
                        result = structure;
                        break;
                    }
                    else if (structure.ToString() == DEFAULT_TOURNAMENT_STRUCTURE)
                    {
                        defaultStructure = structure;
                    }
                    else if (defaultStructure == null)
                    {
                        defaultStructure = structure;
                    }
                }

                // If the site has no structures at all, both stay null and null is returned.
                if (result == null)
                {
                    result = defaultStructure;
                }

                return result;
            }
        }

        /// <summary>
        /// Maps a blind-level description to the closest level of the current structure, using the
        /// absolute value of Level.Compare as the distance.
        /// </summary>
        private string GetNearestBlindLevelDescription(string levelDescription)
        {
            // ANY passes through unchanged. A structure with no levels also leaves the result at
            // ANY.
            if (levelDescription == ANY)
            {
                return ANY;
            }

            string result = ANY;
            int currentDistance = int.MaxValue;
            int compareResult;
            TournamentStructure tournamentStructure = CurrentTournamentStruture;
            foreach (TournamentStructure.Level level in tournamentStructure.Levels)
            {
                // Once an exact match (distance 0) is found, later levels are no longer compared.
                // The strict less-than keeps the earlier level on ties. For example, distances 3,
                // 1, 0, 2 pick the third level.
                if (currentDistance > 0)
                {
                    compareResult = Math.Abs(level.Compare(levelDescription));
                    if (compareResult < currentDistance)
                    {
                        result = level.ToString();
                        currentDistance = compareResult;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Handles a grid edit after the setter has already stored the new value. The case labels
        /// must match the property names exactly; renaming a property silently drops its check.
        /// Validate runs afterwards for every change, listed or not.
        /// </summary>
        public void PropertyChanged(PropertyValueChangedEventArgs e)
        {
            int heroPosition;
            switch (e.ChangedItem.PropertyDescriptor.Name)
            {
                case "HeroPosition":
                    // The position is read back from the store, and the action is corrected
                    // directly in the store.
                    heroPosition = (int)this[quizHeroPosition];
                    // UTG cannot be combined with CallOnly, and SB cannot be combined with
                    // PushOnly. In those cases the action resets to PushOrCall.
                    if ((heroPosition == (int)HeroPositionEnum.UTG) &&
                        (int)this[quizHeroAction] == (int)HeroActionEnum.CallOnly)
                    {
                        this[quizHeroAction] = (int)HeroActionEnum.PushOrCall;
                    }
                    else if ((heroPosition == (int)HeroPositionEnum.SB) &&
                        ((int)this[quizHeroAction] == (int)HeroActionEnum.PushOnly))
                    {
                        this[quizHeroAction] = (int)HeroActionEnum.PushOrCall;
                    }
                    break;
                case "MinimumHeroStack":
                    // A negative minimum, or one above a positive maximum, is undone with
                    // e.OldValue. A maximum of 0 counts as unbounded here. For example, with min
                    // 10 and max 0 the edit stands, but the Validate call below then lowers min to
                    // 0.
                    int minimum = (int)this[quizHeroStackMin];
                    int maximum = (int)this[quizHeroStackMax];
                    if ((minimum < 0) || ((maximum > 0) && (minimum > maximum)))
                    {
                        this[quizHeroStackMin] = (int)e.OldValue;
                    }
                    break;
                case "MaximumHeroStack":
                    // The same rule from the maximum's side: a negative maximum, or a positive
                    // maximum below the minimum, is undone.
                    minimum = (int)this[quizHeroStackMin];
                    maximum = (int)this[quizHeroStackMax];
                    if((maximum < 0) || ((maximum>0) && (minimum > maximum)))
                    {
                        this[quizHeroStackMax] = (int)e.OldValue;
                    }
                    break;
                case "MinimumOpponentPushRange":
                    // Ranges are compared as rounded percents. e.OldValue is the int percent the
                    // grid showed, so 0.01 * restores the fraction. For example, with max 40,
                    // setting min to 50 fails, and an old 20 is stored back as 0.2.
                    minimum = (int)Math.Round(100d * ((double)this[quizOpponentOpenRangeMin]));
                    maximum = (int)Math.Round(100d * ((double)this[quizOpponentOpenRangeMax]));
                    if ((minimum < 0) || (minimum > 100) || ((maximum > 0) && (minimum > maximum)))
                    {
                        this[quizOpponentOpenRangeMin] = 0.01 * (int)e.OldValue;
                    }
                    break;
                case "MaximumOpponentPushRange":
                    // Besides the ordering rule, a maximum above 100 percent is undone.
                    minimum = (int)Math.Round(100d * ((double)this[quizOpponentOpenRangeMin]));
                    maximum = (int)Math.Round(100d * ((double)this[quizOpponentOpenRangeMax]));
                    if ((maximum < 0) || (maximum > 100) || ((maximum > 0) && (minimum > maximum)))
                    {
                        this[quizOpponentOpenRangeMax] = 0.01 * (int)e.OldValue;
                    }
                    break;
                case "MinimumOpponentCallRange":
                    // Call ranges follow the same percent rules as push ranges.
                    minimum = (int)Math.Round(100d * ((double)this[quizOpponentCallRangeMin]));
                    maximum = (int)Math.Round(100d * ((double)this[quizOpponentCallRangeMax]));
                    if ((minimum < 0) || (minimum > 100) || ((maximum > 0) && (minimum > maximum)))
                    {
                        this[quizOpponentCallRangeMin] = 0.01 * (int)e.OldValue;
                    }
                    break;
                case "MaximumOpponentCallRange":
                    // The call maximum gets the same 0 to 100 and ordering checks.
                    minimum = (int)Math.Round(100d * ((double)this[quizOpponentCallRangeMin]));
                    maximum = (int)Math.Round(100d * ((double)this[quizOpponentCallRangeMax]));
                    if ((maximum < 0) || (maximum > 100) || ((maximum > 0) && (minimum > maximum)))
                    {
                        this[quizOpponentCallRangeMax] = 0.01 * (int)e.OldValue;
                    }
                    break;
                case "MinimumOpponentOverCallRange":
                    // Overcall ranges follow the same percent rules as push ranges.
                    minimum = (int)Math.Round(100d * ((double)this[quizOpponentOvercallRangeMin]));
                    maximum = (int)Math.Round(100d * ((double)this[quizOpponentOvercallRangeMax]));
                    if ((minimum < 0) || (minimum > 100) || ((maximum > 0) && (minimum > maximum)))
                    {
                        this[quizOpponentOvercallRangeMin] = 0.01 * (int)e.OldValue;
                    }
                    break;
                case "MaximumOpponentOvercallRange":
                    // The overcall maximum gets the same 0 to 100 and ordering checks.
                    minimum = (int)Math.Round(100d * ((double)this[quizOpponentOvercallRangeMin]));
                    maximum = (int)Math.Round(100d * ((double)this[quizOpponentOvercallRangeMax]));
                    if ((maximum < 0) || (maximum > 100) || ((maximum > 0) && (minimum > maximum)))
                    {
                        this[quizOpponentOvercallRangeMax] = 0.01 * (int)e.OldValue;
                    }
                    break;
                case "MinimumOpponentStack":
                    // Opponent stacks follow the same rules as hero stacks, including a maximum of
                    // 0 counting as unbounded.
                    minimum = (int)this[quizOpponentStackMin];
                    maximum = (int)this[quizOpponentStackMax];
                    if((minimum < 0) || ((maximum > 0) && (minimum > maximum)))
                    {
                        this[quizOpponentStackMin] = (int)e.OldValue;
                    }
                    break;
                case "MaximumOpponentStack":
                    // The opponent maximum is undone if it is negative or a positive value below
                    // the minimum.
                    minimum = (int)this[quizOpponentStackMin];
                    maximum = (int)this[quizOpponentStackMax];
                    if((maximum < 0) || ((maximum>0) && (minimum > maximum)))
                    {
                        this[quizOpponentStackMax] = (int)e.OldValue;
                    }
                    break;
            }
            // Normalizes after every edit. Its warning text is discarded here.
            Validate();
        }

        [Category("None")]
        [Browsable(false)]
        public int MinimumAllowableBigBlind
        {
            // This is the smallest big blind at which the largest stacks with the fewest players
            // can hold all the chips. The formula treats stacks as counts of big blinds.
            get
            {
                TournamentStructure tournamentStructure = CurrentTournamentStruture;
                int totalChips = tournamentStructure.ChipCount * tournamentStructure.PlayerCount;
                // With the fewest players and the largest stacks, this is the most big blinds that
                // can be in play.
                int denominator = (int)this[quizHeroStackMax] + (((int)this[quizMinimumPlayers] - 1) * (int)this[quizOpponentStackMax]);
                if (denominator == 0)
                {
                    return int.MaxValue;
                }
                // The result is floored, then 1 is added. For example, 1500 chips times 9 players
                // is 13500; hero max 100, min players 2 and opponent max 100 give 200; 13500 / 200
                // = 67.5, so the result is 68.
                return (int)((double)totalChips / denominator) + 1;
            }
        }

        [Category("None")]
        [Browsable(false)]
        public int MaximumAllowableBigBlind
        {
            get
            {
                TournamentStructure tournamentStructure = CurrentTournamentStruture;
                int totalChips = tournamentStructure.ChipCount * tournamentStructure.PlayerCount;
                // With the most players and the smallest stacks, this is the fewest big blinds in
                // play. If all minimums are 0, the denominator is 0 and the next check returns
                // int.MaxValue, which means no ceiling.
                int denominator = (int)this[quizHeroStackMin] + (((int)this[quizMaximumPlayers] - 1) * (int)this[quizOpponentStackMin]);
                if(denominator == 0)
                {
                    return int.MaxValue;
                }
                // The result is floored. For example, 13500 chips with hero min 10, max players 4
                // and opponent min 10 gives 13500 / 40, which is 337.
                return (int)((double)totalChips / denominator);
            }
        }

        /// <summary>
        /// Returns an empty string when the settings fit, or else a warning. If both blind checks
        /// fail, the second message overwrites the first. Minimums are only ever lowered, and
        /// maximums are never changed.
        /// </summary>
        public string Validate()
        {
            string result = string.Empty;
            TournamentStructure tournamentStructure = CurrentTournamentStruture;

            // The stored name is rewritten to the resolved structure first, so a stale name
            // becomes the fallback. Level snapping below resolves the structure again and must see
            // the same one.
            this[quizTournamentStructure] = tournamentStructure.ToString();

            if (this[quizBlindLevelMin].ToString() != ANY)
            {
                // Snapping happens before the big-blind checks, so GetLevel below is given a
                // description taken from the structure's own levels.
                this[quizBlindLevelMin] = GetNearestBlindLevelDescription(this[quizBlindLevelMin].ToString());
            }

            if (this[quizBlindLevelMax].ToString() != ANY)
            {
                this[quizBlindLevelMax] = GetNearestBlindLevelDescription(this[quizBlindLevelMax].ToString());
            }

            // A minimum above its maximum is lowered to the maximum. For example, min 50 and max
            // 30 become 30 and 30. Player counts are not clamped here.
            if ((int)this[quizHeroStackMin] > (int)this[quizHeroStackMax])
            {
                this[quizHeroStackMin] = this[quizHeroStackMax];
            }

            // Ranges are compared as stored doubles, not as rounded percents.
            if ((double)this[quizOpponentOpenRangeMin] > (double)this[quizOpponentOpenRangeMax])
            {
                this[quizOpponentOpenRangeMin] = this[quizOpponentOpenRangeMax];
            }

            if ((double)this[quizOpponentCallRangeMin] > (double)this[quizOpponentCallRangeMax])
            {
                this[quizOpponentCallRangeMin] = this[quizOpponentCallRangeMax];
            }

            if ((double)this[quizOpponentOvercallRangeMin] > (double)this[quizOpponentOvercallRangeMax])
            {
                this[quizOpponentOvercallRangeMin] = this[quizOpponentOvercallRangeMax];
            }

            if ((int)this[quizOpponentStackMin] > (int)this[quizOpponentStackMax])
            {
                this[quizOpponentStackMin] = this[quizOpponentStackMax];
            }

            // If even the smallest stacks at the lowest chosen level need more chips than exist, a
            // warning is returned. For example, with the allowed maximum at 337, a level whose big
            // blind is 400 fails.
            if (this[quizBlindLevelMin].ToString() != ANY)
            {
                TournamentStructure.Level minLevel = tournamentStructure.GetLevel(this[quizBlindLevelMin].ToString());
                if (minLevel.BigBlind > MaximumAllowableBigBlind)
                {
                    result =
                        @"The current minimum stack sizes for the hero and opponents will cause the total number of chips in play to be exceeded. Please reduce the hero or opponent's minimum stack size.";
                }
            }
            // If even the largest stacks at the highest chosen level cannot account for all the
            // chips, a warning is returned. For example, a big blind of 60 is below 68: 200 big
            // blinds times 60 is 12000, which is less than 13500.
            if (this[quizBlindLevelMax].ToString() != ANY)
            {
                TournamentStructure.Level maxLevel = tournamentStructure.GetLevel(this[quizBlindLevelMax].ToString());
                if (maxLevel.BigBlind < MinimumAllowableBigBlind)
                {
                    result =
                        @"The current maximum stack sizes for the hero and opponents will cause the total number of chips in play to be too small. Please increase the hero or opponent's maximum stack size.";
                }
            }
            return result;
        }
    }
}
