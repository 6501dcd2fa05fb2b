using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BradeBex
{
    /// <summary>
    /// Offers a fixed list of texts in the property grid. The lists come from the quiz options
    /// that are being edited.
    /// </summary>
    public abstract class QuizStandardValuesConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Exclusive means the grid lets the user pick only from the list, not type other text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list comes from QuizOptions.StaticOptions, not from the context, and is rebuilt
            // on every call. It therefore follows the site and structure chosen at the time the
            // list opens.
            return new StandardValuesCollection(GetValues(QuizOptions.StaticOptions).ToList());
        }

        protected abstract IEnumerable<string> GetValues(QuizOptions options);
    }

    public class QuizPokerSiteIDConverter : QuizStandardValuesConverter
    {
        protected override IEnumerable<string> GetValues(QuizOptions options)
        {
            return QuizOptions.s_pokerSiteManager.PokerSiteIDs;
        }
    }

    public class QuizTournamentStructureConverter : QuizStandardValuesConverter
    {
        protected override IEnumerable<string> GetValues(QuizOptions options)
        {
            // The list depends on options.PokerSite, so a change of site changes the structures
            // offered.
            return QuizOptions.s_pokerSiteManager.GetTournamentStructures(options.PokerSite).Select(s => s.ToString());
        }
    }

    /// <summary>
    /// The player counts from the structure's minimum to its seat count.
    /// </summary>
    public class MinimumPlayerCountConverter : QuizStandardValuesConverter
    {
        protected override IEnumerable<string> GetValues(QuizOptions options)
        {
            TournamentStructure structure = options.CurrentTournamentStruture;
            // For example, a minimum of 2 and a PlayerCount of 9 give a count of 8, so "2" to "9".
            // A PlayerCount one below the minimum gives an empty list, and a lower one makes
            // Enumerable.Range throw.
            return Enumerable.Range(structure.MinimumPlayerCount, structure.PlayerCount - structure.MinimumPlayerCount + 1).Select(n => n.ToString());
        }
    }

    /// <summary>
    /// Offers the same list as the minimum, so both ends of the range come from one set of counts.
    /// </summary>
    public class MaximumPlayerCountConverter : MinimumPlayerCountConverter
    {
    }

    /// <summary>
    /// "Any", then the structure's blind levels.
    /// </summary>
    public class MinimumBlindLevelConverter : QuizStandardValuesConverter
    {
        protected override IEnumerable<string> GetValues(QuizOptions options)
        {
            // Options.ANY is always the first entry, and the levels follow in the structure's
            // order.
            return new string[] { Options.ANY }.Concat(options.CurrentTournamentStruture.Levels.Select(l => l.ToString()));
        }
    }

    public class MaximumBlindLevelConverter : MinimumBlindLevelConverter
    {
    }

    public class QuizOpponentModelConverter : QuizStandardValuesConverter
    {
        protected override IEnumerable<string> GetValues(QuizOptions options)
        {
            return new string[] { "Tight", "Average", "Loose" };
        }
    }

    /// <summary>
    /// The [Description] texts of an enum's values.
    /// </summary>
    public class EnumDescriptionConverter : QuizStandardValuesConverter
    {
        private Type _enumType;

        public EnumDescriptionConverter(Type enumType)
        {
            _enumType = enumType;
        }

        protected override IEnumerable<string> GetValues(QuizOptions options)
        {
            // Enum.GetValues sorts by underlying value, which for the enums used here is their
            // declaration order. An enum value without a Description gives whatever
            // Options.GetEnumDescription returns for it.
            return Enum.GetValues(_enumType).Cast<Enum>().Select(v => Options.GetEnumDescription(v));
        }
    }

    public class HeroPositionConverter : EnumDescriptionConverter
    {
        public HeroPositionConverter()
            : base(typeof(HeroPositionEnum))
        {
        }
    }

    public class HeroActionConverter : EnumDescriptionConverter
    {
        public HeroActionConverter()
            : base(typeof(HeroActionEnum))
        {
        }
    }

    public class OpponentPreviousActionConverter : EnumDescriptionConverter
    {
        public OpponentPreviousActionConverter()
            : base(typeof(OpponentPreviousActionEnum))
        {
        }
    }

    /// <summary>
    /// Offers whole numbers for an int property while still taking any typed number.
    /// </summary>
    public class QuizNumberConverter : Int32Converter
    {
        private int[] _values;

        public QuizNumberConverter(params int[] values)
        {
            _values = values;
        }

        /// <summary>
        /// GetStandardValuesExclusive is not overridden, so the list is not exclusive and typed
        /// numbers outside it are still accepted.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_values);
        }
    }

    /// <summary>
    /// Stacks in big blinds; 0 means no limit.
    /// </summary>
    public class StackConverter : QuizNumberConverter
    {
        public StackConverter()
            : base(0, 5, 10, 15, 20, 25, 30, 40, 50, 75, 100)
        {
        }
    }

    /// <summary>
    /// Hand ranges in percent of all starting hands.
    /// </summary>
    public class HandRangeConverter : QuizNumberConverter
    {
        /// <summary>
        /// 21 values spaced 5 apart: 0, 5, 10 and so on up to 100.
        /// </summary>
        public HandRangeConverter()
            : base(Enumerable.Range(0, 21).Select(i => 5 * i).ToArray())
        {
        }
    }
}
