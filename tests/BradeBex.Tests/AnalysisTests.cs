using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BradeBex.Tests
{
    public class AnalysisTests
    {
        /// <summary>
        /// Ben acts before the hero, so the only tree node is "Ben pushes". Anna, with a range of
        /// 0, gives no node.
        /// </summary>
        private const string OPEN_GAME =
            "<Game SmallBlind='100' BigBlind='200' Ante='25' Payouts='0.5 0.3 0.2'>" +
            "<Player Name='Anna' Stack='3100' HandRange='0' />" +
            "<Player Name='Ben' Stack='4500' HandRange='0.15' />" +
            "<Hero Name='Hero' Stack='2200' Hand='{0}' HeroEdge='0.01' />" +
            "<Player Name='Cleo' Stack='3700' HandRange='0.2' />" +
            "<Player Name='Dan' Stack='2500' HandRange='0.3' />" +
            "</Game>";

        /// <summary>
        /// The hero acts second, so Ben and Cleo behind the hero give the call nodes.
        /// </summary>
        private const string CALL_GAME =
            "<Game SmallBlind='100' BigBlind='200' Ante='25' Payouts='0.5 0.3 0.2'>" +
            "<Player Name='Anna' Stack='3100' HandRange='0' />" +
            "<Hero Name='Hero' Stack='2200' Hand='{0}' HeroEdge='0.01' />" +
            "<Player Name='Ben' Stack='4500' HandRange='0.15' />" +
            "<Player Name='Cleo' Stack='3700' HandRange='0.2' />" +
            "</Game>";

        private static Game ReadGame(string xml, string hand)
        {
            // Format first, then swap every single quote for a double quote, so a hand text must
            // not contain a single quote.
            return Game.Load(new StringReader(string.Format(xml, hand).Replace('\'', '"')));
        }

        /// <summary>
        /// Each step must report 1 to 100, so a -1 fails the assert instead of looping forever.
        /// </summary>
        private static ISeriesDataModel[] Run(IDataModel model, Game game, string key)
        {
            model.Game = game;
            model.ResetData();
            int progress = 0;
            while (progress != 100)
            {
                progress = model.ComputeData(key);
                Assert.InRange(progress, 1, 100);
            }
            return model.GetChartSeriesDataModels(key);
        }

        [Fact]
        public void TheDiffChartSweepsTheNodesRange()
        {
            ISeriesDataModel[] aces = Run(new DiffDataModel(), ReadGame(CALL_GAME, "AA"), "Ben calls");
            ISeriesDataModel series = aces.Single();

            Assert.Equal(21, series.XCount);
            Assert.Equal(100.0 / 221, series.GetX(0), 6);
            Assert.Equal(100.0, series.GetX(20), 6);
            Assert.True(Enumerable.Range(0, 21).All(i => series.GetY(i, 0) > 0));

            ISeriesDataModel weak = Run(new DiffDataModel(), ReadGame(CALL_GAME, "T4o"), "Ben calls").Single();
            // A weak hand's value falls as the caller's range widens toward 100.
            Assert.True(weak.GetY(20, 0) < weak.GetY(0, 0));

            // Charted after its first step, the series holds that step alone.
            DiffDataModel model = new DiffDataModel();
            model.Game = ReadGame(CALL_GAME, "AA");
            model.ResetData();
            model.ComputeData("Ben calls");
            ISeriesDataModel partial = model.GetChartSeriesDataModels("Ben calls").Single();
            Assert.Equal(1, partial.XCount);
            Assert.Equal(series.GetY(0, 0), partial.GetY(0, 0), 6);
        }

        [Fact]
        public void TheDiffModelGivesTheEdgeForTheTopLevelAndRefusesUnknownKeys()
        {
            DiffDataModel model = new DiffDataModel();
            model.Game = ReadGame(OPEN_GAME, "AA");
            model.ResetData();

            // Both the empty key and an unknown node return -1. The empty key still charts the top
            // level.
            Assert.Equal(-1, model.ComputeData(string.Empty));
            Assert.Equal(-1, model.ComputeData("Nobody calls"));
            ISeriesDataModel edge = model.GetChartSeriesDataModels(string.Empty).Single();
            Assert.Equal(1.0, edge.GetY(1, 0), 6);
        }

        [Fact]
        public void TheSimulationChartGivesABandAndAMeanForEachNode()
        {
            ISeriesDataModel[] series = Run(new GameSimulationDataModel(), ReadGame(CALL_GAME, "AA"), "Cleo calls");

            Assert.Equal(3, series.Length);
            // The simulator runs 100 steps.
            Assert.Equal(100, GameSimulator.Instance.StepCount);
            for (int i = 0; i < 21; i++)
            {
                // Points 0 to 10 belong to the first band series and points 11 to 20 to the
                // second. The mean must lie between the band's two y values, with a slack of 1e-9.
                ISeriesDataModel band = series[i <= 10 ? 0 : 1];
                Assert.False(band.IsEmpty(i));
                Assert.InRange(series[2].GetY(i, 0), band.GetY(i, 0) - 1e-9, band.GetY(i, 1) + 1e-9);
                Assert.True(series[2].GetY(i, 0) > 0);
            }
            Assert.True(series[0].IsEmpty(11));

            // Run again on another game, the same model charts that game.
            GameSimulationDataModel model = new GameSimulationDataModel();
            double aces = Run(model, ReadGame(CALL_GAME, "AA"), "Cleo calls")[2].GetY(0, 0);
            Assert.NotEqual(aces, Run(model, ReadGame(CALL_GAME, "T4o"), "Cleo calls")[2].GetY(0, 0));

            // With no Game set, ComputeData returns -1.
            GameSimulationDataModel empty = new GameSimulationDataModel();
            empty.ResetData();
            Assert.Equal(-1, empty.ComputeData("Cleo calls"));
        }

        [Fact]
        public void TheTreeFindsTheOpenerOrTheCallersBehindTheHero()
        {
            PlayerActionTree open = ReadGame(OPEN_GAME, "AA").PlayerActionTree;
            PlayerActionTree call = ReadGame(CALL_GAME, "AA").PlayerActionTree;

            Assert.Equal(new[] { "Ben pushes" }, open.Nodes.Select(n => n.Path));
            Assert.Same(open.Nodes[0], open.FindOpenPlayerActionNode(open.Nodes[0].Player));
            Assert.Equal(new[] { "Ben calls", "Cleo calls" }, call.Nodes.Select(n => n.Path));
            // The call game has no opener, so no open node is found for Ben.
            Assert.Null(call.FindOpenPlayerActionNode(call.Nodes[0].Player));
        }

        [Fact]
        public void ACopyOfAGameKeepsTheOriginalsRanges()
        {
            Game game = ReadGame(CALL_GAME, "AA");
            Game copy = new Game(game);
            // Changing the copy must leave the original's range at 0.15, and a copy of the copy
            // keeps 0.9.
            copy.SetUserDefinedHandRange("Ben calls", new HandRange(0.9));

            Assert.Equal(0.15, game.PlayerActionTree.FindNode("Ben calls").HandRange.IncludeRange);
            Assert.Equal(0.9, new Game(copy).PlayerActionTree.FindNode("Ben calls").HandRange.IncludeRange);
        }

        [Fact]
        public void EquitiesAddUpToThePrizePool()
        {
            Game game = ReadGame(CALL_GAME, "AA");

            // Payouts 0.5 + 0.3 + 0.2 sum to 1, so all equities add up to 1.
            Assert.Equal(1.0, game.GetIcm(new[] { 3100, 2200, 4500, 3700 }).Sum(), 9);
            double[] busted = game.GetIcm(new[] { 0, 5000, 0, 8500 });
            Assert.Equal(1.0, busted.Sum(), 9);
            // Two empty stacks share third and fourth place: (0.2 + 0) / 2 = 0.1 each.
            Assert.Equal(0.1, busted[0], 9);
        }

        [Fact]
        public void HandClassesAreOrderedByEquityAgainstARandomHand()
        {
            string[] order = HandEquity.ClassOrder.Select(c => HandEquity.GetClassName(c)).ToArray();

            // 169 classes: 13 pairs, 78 suited and 78 offsuit.
            Assert.Equal(169, order.Length);
            Assert.Equal("AA", order[0]);
            Assert.True(Array.IndexOf(order, "32o") >= 160);
            Assert.Equal(1.0, new HandRange(1.0).Size);
            Assert.True(new HandRange(0.05).GetEquity("KK") < new HandRange(1.0).GetEquity("KK"));
        }
    }
}
