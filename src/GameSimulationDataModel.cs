/*
 * Supplies chart data from a game simulation run by the shared GameSimulator, not from a sweep of
 * its own. ComputeData gives the current game to the simulator when it has none and returns
 * whatever AddGameSimulation returns. ResetData clears the simulator's game, so the next
 * ComputeData supplies it again. GetChartSeriesDataModels builds, per node path, two min/max area
 * bands and a mean line over the simulator's accumulators, and caches them until ResetData. The
 * nested series types turn accumulator indexes into percent x values through IndexToHandRange, and
 * map hovered x values back through HandRangeToIndex for tooltips.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net;

namespace BradeBex
{
    public class GameSimulationDataModel : IDataModel
    {
        /// <summary>
        /// Series built per node path and returned unchanged on later requests for the same path.
        /// </summary>
        Dictionary<string, ISeriesDataModel[]> _seriesDataModels = new Dictionary<string,ISeriesDataModel[]>();

        #region IDataModel Members

        public string Title
        {
            get { return "Simulation Hand Ranges"; }
        }

        public string ToolTip
        {
            get { return Title; }
        }

        Game _game;
        public Game Game
        {
            get { return _game; }
            set { _game = value; }
        }

        public bool UsesPlayerActions { get { return true; } }
        public string XAxisLabel { get { return "Opponent Hand Range(%)"; } }
        public string YAxisLabel { get { return "Diff(%)"; } }
        public double XAxisMin { get { return 0.0; } }
        public double XAxisMax { get { return 100.0; } }

        public GameSimulationDataModel()
        {
        }

        /// <summary>
        /// Clears the simulator's game and the cached series, which are bound to its accumulators.
        /// </summary>
        public void ResetData()
        {
            // Reset the kill switches.
            GameSimulator.Instance.Game = null;
            _seriesDataModels.Clear();
        }

        /// <summary>
        /// The key is not used, and each call runs one more simulation on the shared simulator. The
        /// game is handed over only when the simulator has none, so a new value of Game takes
        /// effect only after ResetData.
        /// </summary>
        public int ComputeData(string key)
        {
            if (GameSimulator.Instance.Game == null)
            {
                GameSimulator.Instance.Game = _game;
            }
            return GameSimulator.Instance.AddGameSimulation();
        }

        public ISeriesDataModel[] GetChartSeriesDataModels(string key)
        {

            ISeriesDataModel[] models = null;
            // A cached series leaves models set by TryGetValue and fails the negated test, so it
            // is returned as is. The empty key never reaches TryGetValue and gets null. New series
            // are built only when the simulator's step count equals its histogram's diff count;
            // until then null is returned and a later call tries again.
            if ((string.Empty != key) &&
                (!_seriesDataModels.TryGetValue(key, out models)) &&
                (GameSimulator.Instance.Histogram != null) &&
                (GameSimulator.Instance.Histogram.Diffs != null) &&
                (GameSimulator.Instance.StepCount == GameSimulator.Instance.Histogram.Diffs.Count))
            {
                DiffAccumulatorCollection accumulators = GameSimulator.Instance.GetAccumulators(key);
                if (accumulators != null)
                {
                    // The label comes from the node in _game itself, not from a copy.
                    PlayerActionTreeNode node = _game.PlayerActionTree.FindNode(key);
                    // The two bands split the indexes at StepCount / 2 and share that index, so
                    // they meet there. With 21 steps the first covers 0 to 10 and the second 10 to
                    // 20, while the mean line spans every step.
                    models = new ISeriesDataModel[] { 
                        new MinMaxSeriesDataModel(node.Label, accumulators, 0, accumulators.StepCount / 2),
                        new MinMaxSeriesDataModel(node.Label, accumulators, accumulators.StepCount / 2, accumulators.StepCount - 1),
                        new MeanSeriesDataModel(node.Label, accumulators)
                    };
                    _seriesDataModels[key] = models;
                }
            }

            return models;
        }

        #endregion

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Black spline of the mean diff per step, in percent.
        /// </summary>
        public class MeanSeriesDataModel : ISeriesDataModel
        {
            DiffAccumulatorCollection _accumulators;
            string _name = string.Empty;

            public MeanSeriesDataModel(string name, DiffAccumulatorCollection accumulators)
            {
                _name = name;
                _accumulators = accumulators;
            }

            #region ISeriesDataModel Members

            public string Name
            {
                get { return _name; }
            }

            public int XCount
            {
                get { return _accumulators.StepCount; }
            }

            public SeriesType SeriesType
            {
                get { return SeriesType.Spline; }
            }

            public Color SeriesColor
            {
                get { return Color.Black; }
            }

            public bool ShowDataPoints
            {
                get { return false; }
            }

            public bool IsEmpty(int xIndex)
            {
                return false;
            }

            public double GetX(int xIndex)
            {
                return 100.0 * _accumulators.IndexToHandRange(xIndex);
            }

            public double GetY(int xIndex, int yIndex)
            {
                return 100.0 * _accumulators.Accumulators[xIndex].MeanValue;
            }

            public string GetToolTip(int xIndex, int yIndex)
            {
                string result = string.Empty;
                // Any index outside the accumulator array yields an empty tooltip instead of an
                // exception.
                if ((0 <= xIndex) && (xIndex < _accumulators.Accumulators.Length))
                {
                    DiffAccumulator da = _accumulators.Accumulators[xIndex];
                    // The hand range is a fraction here, so the 0% format scales it; for example,
                    // 0.35 shows as 35%. The diff values use 0.00% in the same way.
                    result = string.Format("{0}\nOpp Hand Range: {1:0%}\nMax: {2:0.00%}\nMean: {3:0.00%}\nMin: {4:0.00%}", Name, _accumulators.IndexToHandRange(xIndex), da.MaxValue, da.MeanValue, da.MinValue);
                }
                return result;
            }

            public string GetToolTip(double xValue, double[] yValues)
            {
                // The chart passes x in percent, and multiplying by 0.01 turns it back into the 0
                // to 1 fraction that HandRangeToIndex takes.
                int xIndex = _accumulators.HandRangeToIndex(0.01 * xValue);
                return GetToolTip(xIndex, 0);
            }

            #endregion
        }

        /// <summary>
        /// Area band between the minimum and maximum diff at each step. It is limited to the index
        /// range from _minXIndex to _maxXIndex given at construction.
        /// </summary>
        public class MinMaxSeriesDataModel : ISeriesDataModel
        {
            DiffAccumulatorCollection _accumulators;
            int _minXIndex;
            int _maxXIndex;
            string _name = string.Empty;

            public MinMaxSeriesDataModel(string name, DiffAccumulatorCollection accumulators, int minXIndex, int maxXIndex)
            {
                _minXIndex = minXIndex;
                _maxXIndex = maxXIndex;
                _name = name;
                _accumulators = accumulators;
            }

            #region ISeriesDataModel Members

            public string Name
            {
                get { return _name; }
            }

            public int XCount
            {
                get { return _accumulators.StepCount; }
            }

            public SeriesType SeriesType
            {
                get { return SeriesType.AreaRange; }
            }

            public Color SeriesColor
            {
                get { return Color.Empty; }
            }

            public bool ShowDataPoints
            {
                get { return false; }
            }

            /// <summary>
            /// Indexes outside this band's range report empty, so each of the two bands draws only
            /// its own part of the x axis.
            /// </summary>
            public bool IsEmpty(int xIndex)
            {
                return (xIndex < _minXIndex) || (xIndex > _maxXIndex);
            }

            public double GetX(int xIndex)
            {
                return 100.0 * _accumulators.IndexToHandRange(xIndex);
            }

            /// <summary>
            /// A yIndex of 0 gives the lower edge, the minimum diff; any other yIndex gives the
            /// upper edge, the maximum.
            /// </summary>
            public double GetY(int xIndex, int yIndex)
            {
                if (yIndex == 0)
                {
                    return 100.0 * _accumulators.Accumulators[xIndex].MinValue;
                }
                return 100.0 * _accumulators.Accumulators[xIndex].MaxValue;
            }

            public string GetToolTip(int xIndex, int yIndex)
            {
                string result = string.Empty;
                if ((0 <= xIndex) && (xIndex < _accumulators.Accumulators.Length))
                {
                    DiffAccumulator da = _accumulators.Accumulators[xIndex];
                    // Same text as the mean series, so hovering a band also shows that step's max,
                    // mean and min together.
                    result = string.Format("{0}\nOpp Hand Range: {1:0%}\nMax: {2:0.00%}\nMean: {3:0.00%}\nMin: {4:0.00%}", Name, _accumulators.IndexToHandRange(xIndex), da.MaxValue, da.MeanValue, da.MinValue);
                }
                return result;
            }

            public string GetToolTip(double xValue, double[] yValues)
            {
                int xIndex = _accumulators.HandRangeToIndex(0.01 * xValue);
                return GetToolTip(xIndex, 0);
            }

            #endregion
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(GameSimulationDataModel));
    }
}
