using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BradeBex.Localization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BradeBex.Tests
{
    /// <summary>
    /// Settings, the proxy and the licence state are process-wide, so the assembly runs its tests
    /// one at a time.
    /// </summary>
    public class QuizOptionsTests
    {
        public QuizOptionsTests()
        {
            Properties.Settings.Default.Reset();
        }

        private static QuizOptions CreateOptions()
        {
            return new QuizOptions(new PokerSiteManager(), new AppOptions());
        }

        /// <summary>
        /// Does what a PropertyGrid edit does: sets the value, then raises PropertyChanged with the
        /// old value so QuizOptions can take the edit back.
        /// </summary>
        private static void Edit(QuizOptions options, string property, object newValue)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(options)[property];
            object oldValue = descriptor.GetValue(options);
            descriptor.SetValue(options, newValue);
            options.PropertyChanged(new PropertyValueChangedEventArgs(new TestGridItem(descriptor), oldValue));
        }

        [Fact]
        public void LoadReadsTheSettingsAndMovesTheSiteOutOfAnOldStructureName()
        {
            // With no site saved, the site is taken from the structure name.
            Properties.Settings.Default.QuizPokerSite = string.Empty;
            Properties.Settings.Default.QuizTournamentStructure = "PokerStars No Limit Hold'em Full Table";
            // Stored as a fraction, shown as a percent: 0.4 becomes 40.
            Properties.Settings.Default.QuizOpponentOpenRangeMax = 0.4;
            // A position outside the list falls back to "Any".
            Properties.Settings.Default.QuizHeroPosition = 99;

            QuizOptions options = CreateOptions();

            Assert.Equal("PokerStars", options.PokerSite);
            Assert.Equal("PokerStars No Limit Hold'em Full Table", options.TournamentStructure);
            Assert.Equal(40, options.MaximumOpponentPushRange);
            Assert.Equal("Any", options.HeroPosition);
        }

        [Fact]
        public void PropertyChangedTakesBackAnEditThatBreaksABound()
        {
            QuizOptions options = CreateOptions();
            // Worked through: a minimum hero stack of 40 is above the maximum of 30, so it returns
            // to 0. A push range of 120 leaves 100. A minimum call range of 29 is above 28, and -5
            // is below 0, so both are refused and 0 stays.
            Edit(options, "MaximumHeroStack", 30);
            Edit(options, "MinimumHeroStack", 40);
            Edit(options, "MaximumOpponentPushRange", 120);
            Edit(options, "MaximumOpponentCallRange", 28);
            Edit(options, "MinimumOpponentCallRange", 29);
            Edit(options, "MinimumOpponentCallRange", -5);

            Assert.Equal(0, options.MinimumHeroStack);
            Assert.Equal(30, options.MaximumHeroStack);
            Assert.Equal(100, options.MaximumOpponentPushRange);
            Assert.Equal(0, options.MinimumOpponentCallRange);
            Assert.Equal(28, options.MaximumOpponentCallRange);
        }

        [Fact]
        public void ChoosingAPositionResetsAnActionThatItCannotTake()
        {
            QuizOptions options = CreateOptions();
            options.HeroAction = "Call only";
            Edit(options, "HeroPosition", "Under the gun");

            Assert.Equal("Push or call", options.HeroAction);
        }

        [Fact]
        public void ValidateSnapsLevelsClampsMinimumsAndWarnsAboutChips()
        {
            QuizOptions options = CreateOptions();
            // 35/70 is not a level and snaps down to 25/50. A minimum push range of 60 over a
            // maximum of 40 is cut to 40, with no message.
            options.MinimumBlindLevel = "35/70";
            options.MinimumOpponentPushRange = 60;
            options.MaximumOpponentPushRange = 40;

            Assert.Equal(string.Empty, options.Validate());
            Assert.Equal("25/50", options.MinimumBlindLevel);
            Assert.Equal(40, options.MinimumOpponentPushRange);

            // This maximum is below the 25/50 minimum.
            options.MaximumBlindLevel = "10/20";
            Assert.Contains("too small", options.Validate());

            options.MaximumBlindLevel = "Any";
            // At 1000/2000 a stack of 10 is under the minimum size, so Validate warns.
            options.MinimumBlindLevel = "1000/2000";
            options.MinimumHeroStack = 10;
            options.MinimumOpponentStack = 10;
            Assert.Contains("minimum stack size", options.Validate());
        }

        [Fact]
        public void StructureRaisesPlayerCountsAndSiteRestoresItsDefaultStructure()
        {
            QuizOptions options = CreateOptions();
            options.TournamentStructure = "PokerStars No Limit Hold'em Double or Nothing";

            Assert.Equal("6", options.MinimumPlayers);
            Assert.Equal("6", options.MaximumPlayers);

            options.PokerSite = "PokerStars";
            Assert.Equal("PokerStars No Limit Hold'em Full Table", options.TournamentStructure);
        }

        [Fact]
        public void SaveWritesTheValuesBackToTheSettings()
        {
            QuizOptions options = CreateOptions();
            options.MaximumOpponentCallRange = 35;
            options.MinimumOpponentPushRange = 29;
            options.OpponentPreviousAction = "Push";
            options.MinimumPlayers = "3";
            options.Save();

            // A percent of 35 is saved as the fraction 0.35, compared to 6 decimal places.
            Assert.Equal(0.35, Properties.Settings.Default.QuizOpponentCallRangeMax, 6);
            QuizOptions loaded = CreateOptions();
            Assert.Equal(35, loaded.MaximumOpponentCallRange);
            Assert.Equal(29, loaded.MinimumOpponentPushRange);
            Assert.Equal("Push", loaded.OpponentPreviousAction);
            Assert.Equal("3", loaded.MinimumPlayers);
        }

        [Fact]
        public void TheGridShowsLocalizedLabelsInPropertyOrderWithEachConvertersValues()
        {
            QuizOptions options = CreateOptions();
            // PropertySorter orders the properties within each category and leaves out those that
            // are not browsable.
            PropertyDescriptorCollection properties = new PropertySorter().GetProperties(null, options, new Attribute[] { BrowsableAttribute.Yes });
            PropertyDescriptor heroStack = properties["MaximumHeroStack"];

            Assert.Equal(new[] { "PokerSite", "TournamentStructure", "Difficulty", "EquityModel" },
                properties.Cast<PropertyDescriptor>().Where(p => p.Category == "1. General").Take(4).Select(p => p.Name));
            Assert.Equal("Maximum hero stack", heroStack.DisplayName);
            Assert.Equal("2. Hero", heroStack.Category);
            Assert.Equal("Maximum opponent call one push range", new LocalizedDisplayNameAttribute("AnalysisOptionsStrings.MaximumOpponentCall1Range").DisplayName);

            Assert.Equal(new[] { "2", "3", "4", "5", "6", "7", "8", "9" }, Values(options, "MaximumPlayers"));
            Assert.Equal("Any", Values(options, "MinimumBlindLevel")[0]);
            Assert.Equal(2, Values(options, "TournamentStructure").Length);
            Assert.Contains("Push only", Values(options, "HeroAction"));
        }

        private static string[] Values(QuizOptions options, string property)
        {
            TypeConverter converter = TypeDescriptor.GetProperties(options)[property].Converter;
            return converter.GetStandardValues(null).Cast<object>().Select(v => v.ToString()).ToArray();
        }

        /// <summary>
        /// The minimum GridItem that PropertyValueChangedEventArgs needs; only Label and
        /// PropertyDescriptor carry data.
        /// </summary>
        private class TestGridItem : GridItem
        {
            private PropertyDescriptor _descriptor;

            public TestGridItem(PropertyDescriptor descriptor)
            {
                _descriptor = descriptor;
            }

            public override GridItemCollection GridItems { get { return null; } }
            public override GridItemType GridItemType { get { return GridItemType.Property; } }
            public override string Label { get { return _descriptor.DisplayName; } }
            public override GridItem Parent { get { return null; } }
            public override PropertyDescriptor PropertyDescriptor { get { return _descriptor; } }
            public override object Value { get { return null; } }
            public override bool Select() { return false; }
        }
    }
}
