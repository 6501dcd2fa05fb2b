/*
 * Supplies the display texts for the analysis options as string properties, each tagged with a
 * LocalizedString attribute that carries its default English text. One shared object is created
 * lazily through Instance and reused after that. The constructor passes each new object to
 * Localizer.SetDefaults before returning it. Both ILocalizable hooks are empty.
 */
using System.Collections.Generic;
using BradeBex.Localization;
using System.ComponentModel;

namespace BradeBex
{
    public class AnalysisOptionsStrings : ILocalizable
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance creates the
        /// shared object.
        /// </summary>
        static AnalysisOptionsStrings _instance;

        /// <summary>
        /// Builds the shared object on the first read and returns that same object on every later
        /// read. The constructor is public, so code that calls it directly gets a separate object
        /// that Instance never returns.
        /// </summary>
        public static AnalysisOptionsStrings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnalysisOptionsStrings();
                }
                return _instance;
            }
        }

        #region Constructor(s)
        public AnalysisOptionsStrings()
        {
            // This runs inside the constructor, so every object, including the one Instance
            // caches, has been through Localizer.SetDefaults before any caller can read a
            // property.
            Localizer.SetDefaults(this);
        }
        #endregion

        #region ILocalizable Members

        /// <summary>
        /// Text for the group the other strings belong to. Its default keeps the leading number as
        /// part of the text itself.
        /// </summary>
        [LocalizedString(DefaultValue = "2. Analysis")]
        public string Category
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Edge multiplier")]
        public string EdgeMultiplier
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Minimum edge")]
        public string MinimumEdge
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum edge")]
        public string MaximumEdge
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum qualified stack size")]
        public string MaximumQualifiedStackSize
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Opponent looseness")]
        public string OpponentLooseness
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Default opponent model")]
        public string DefaultOpponentModel
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Minimum opponent open range")]
        public string MinimumOpponentOpenRange
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum opponent open range")]
        public string MaximumOpponentOpenRange
        {
            get;
            set;
        }

        /// <summary>
        /// The Call1 and Call2 properties hold the texts for calling one push and calling two
        /// pushes. Each has a minimum and a maximum entry, matching the open range pair above.
        /// </summary>
        [LocalizedString(DefaultValue = "Minimum opponent call one push range")]
        public string MinimumOpponentCall1Range
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum opponent call one push range")]
        public string MaximumOpponentCall1Range
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Minimum opponent call two pushes range")]
        public string MinimumOpponentCall2Range
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Maximum opponent call two pushes range")]
        public string MaximumOpponentCall2Range
        {
            get;
            set;
        }
        [LocalizedString(DefaultValue = "Stack size warning")]
        public string StackSizeWarning
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Simulate future games")]
        public string SimulateFutureGames
        {
            get;
            set;
        }

        [LocalizedString(DefaultValue = "Empirical opponent modeling")]
        public string EmpiricalOpponentModeling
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

        [LocalizedString(DefaultValue = "Show analysis details")]
        public string ShowAnalysisDetails
        {
            get;
            set;
        }

        /// <summary>
        /// Neither hook has work to do. The class holds only independent strings, with nothing
        /// derived from them that would need rebuilding around a localization pass.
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
