using BradeBex.Localization;

namespace BradeBex
{
    /// <summary>
    /// Display labels for the hero quiz settings. Each property starts from its LocalizedString
    /// default text.
    /// </summary>
    public class QuizHeroOptionsStrings : ILocalizable
    {
        static QuizHeroOptionsStrings _instance;

        public static QuizHeroOptionsStrings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new QuizHeroOptionsStrings();
                }
                return _instance;
            }
        }

        #region Constructor(s)
        public QuizHeroOptionsStrings()
        {
            Localizer.SetDefaults(this);
        }
        #endregion

        #region ILocalizable Members

        /// <summary>
        /// The prefix "2." sorts this category after "1. General" and before "3. Opponents".
        /// </summary>
        [LocalizedString(DefaultValue = "2. Hero")]
        public string Category
        {
            get;
            set;
        }

        /// <summary>
        /// The choices are the Description texts of HeroPositionEnum.
        /// </summary>
        [LocalizedString(DefaultValue = "Hero position")]
        public string HeroPosition
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The hero's seat relative to the blinds.")]
        public string HeroPositionDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Hero action")]
        public string HeroAction
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Whether the hero pushes first in, calls a push, or both.")]
        public string HeroActionDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Stack choices are 0, 5, 10, 15, 20, 25, 30, 40, 50, 75 and 100 big blinds.
        /// </summary>
        [LocalizedString(DefaultValue = "Minimum hero stack")]
        public string MinimumHeroStack
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "The hero's smallest stack, in big blinds.")]
        public string MinimumHeroStackDescription
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum hero stack")]
        public string MaximumHeroStack
        {
            get;
            set;
        }

        /// <summary>
        /// Matches StackConverter, whose list starts at 0.
        /// </summary>
        [LocalizedString(DefaultValue = "The hero's largest stack, in big blinds. 0 means no limit.")]
        public string MaximumHeroStackDescription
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
