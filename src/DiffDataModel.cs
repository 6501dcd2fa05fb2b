/*
 * Builds chart data showing how push equity minus fold equity for one player-action node changes
 * as the opponent's hand range is swept from narrow to wide. ComputeData is called again and again
 * with a node path. Each call copies the game, sets the node's hand range to the next value in a
 * sweep list, records the difference and returns progress as a percent. The sweep list, step index
 * and current path are shared between calls and restart when the path changes, while diffs are
 * stored per path. GetChartSeriesDataModels wraps those lists in a DiffSeriesDataModel, or, for
 * the empty key, draws a flat line at the hero's edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using log4net;
using System.Drawing;

namespace BradeBex
{
    public class DiffDataModel : IDataModel
    {
        private string _key = string.Empty;
        /// <summary>
        /// Number of 0.05 steps that spans 0 to 1.0, so the loop in InitializeHandRanges visits
        /// 0.00, 0.05, … 1.00, which is 21 candidate values.
        /// </summary>
        private const int MAX_STEP_COUNT = 20;
        private const double _stepSize = 0.05;
        /// <summary>
        /// Index into _handRanges of the next range that ComputeData evaluates.
        /// </summary>
        private int _currentStep;
        /// <summary>
        /// Series built per key, returned unchanged on later requests until ResetData clears them.
        /// </summary>
        Dictionary<string, ISeriesDataModel[]> _seriesDataModels = new Dictionary<string, ISeriesDataModel[]>();
        /// <summary>
        /// Path of the node the current sweep belongs to; a call with a different key restarts the
        /// sweep.
        /// </summary>
        private string _currentPath = string.Empty;

        Game _game;
        /// <summary>
        /// A new copy of _game is made on every ComputeData call, so setting hand ranges never
        /// changes _game. GetChartSeriesDataModels reads node labels from this copy.
        /// </summary>
        Game _copyOfGame;
        /// <summary>
        /// Diffs per node path, one entry per evaluated step, in the same order as _handRanges.
        /// </summary>
        Dictionary<string, List<double>> _opponentDiffs = new Dictionary<string, List<double>>();
        /// <summary>
        /// Opponent hand range fractions from 0 to 1 to sweep for the current path. It is null
        /// until the first step of a path.
        /// </summary>
        List<double> _handRanges;

        public DiffDataModel()
        {
        }

        #region IDataModel Members

        public string Title
        {
            get { return "Opponent Hand Range vs Diff"; }
        }

        public string ToolTip
        {
            get { return Title; }
        }

        public Game Game
        {
            get { return _game; }
            set { _game = value; }
        }

        public bool UsesPlayerActions { get { return true; } }
        public string XAxisLabel { get { return "Opponent Hand Range(%)"; } }
        public string YAxisLabel { get { return "Diff(%)"; } }
        public double XAxisMin { get { return 0.0; } }
        public double XAxisMax { get { return 100; } }

        /// <summary>
        /// Clears the step, the copy, the diffs and the cached series but keeps _currentPath and
        /// _handRanges. A later ComputeData call with the same key therefore restarts at step 0
        /// over the earlier sweep list.
        /// </summary>
        public void ResetData()
        {
            // Reset the kill switches.
            _currentStep = 0;
            _copyOfGame = null;
            _opponentDiffs.Clear();
            _seriesDataModels.Clear();
        }

        /// <summary>
        /// Performs one sweep step per call and returns the percent done. It returns -1 when the
        /// key is empty, there is no game, or the key names no node. Progress uses integer math:
        /// with 21 ranges the first call returns 100 * 1 / 21 = 4 and the last returns 100.
        /// </summary>
        public int ComputeData(string key)
        {
            _key = key;
            if ((string.Empty == key) || (_game == null))
            {
                return -1;
            }

            // If this is a new thread, reset the starting index and clear the hand ranges.
            if (key != _currentPath)
            {
                _currentStep = 0;
                _currentPath = key;
                // Dropping the reference, instead of clearing the list, makes InitializeHandRanges
                // allocate a new list. A series already built for the previous path keeps its own
                // list.
                _handRanges = null;
                _copyOfGame = null;
            }

            // Copy the game so GenerateAllDiffs doesn't change the main game object.
            _copyOfGame = new Game(_game);

            // Locate the node for this game.
            PlayerActionTreeNode thisActionNode = _copyOfGame.PlayerActionTree.FindNode(key);
            if (thisActionNode == null)
            {
                return -1;
            }
            // The sweep list is built only on the first step of a path, from the node found in
            // this call's copy.
            if ((_handRanges == null) || (_handRanges.Count == 0))
            {
                InitializeHandRanges(thisActionNode);
            }

            List<double> diffs = null;
            // One diff is appended per step, so this list grows alongside _currentStep.
            if (!_opponentDiffs.TryGetValue(key, out diffs))
            {
                diffs = new List<double>();
                _opponentDiffs[key] = diffs;
            }

            _copyOfGame.PlayerActionTree.ClearCache();
            HandRange handRange = new HandRange(_handRanges[_currentStep]);
            // When the node has an exclude part, the new range's exclude is scaled by the ratio of
            // its include to the node's include. For example, an include of 0.20 against a node
            // include of 0.40 halves it.
            if (0 < thisActionNode.HandRange.ExcludeRange)
            {
                handRange.ExcludeRange *= (handRange.IncludeRange / thisActionNode.HandRange.IncludeRange);
            }

            _copyOfGame.SetUserDefinedHandRange(thisActionNode.Path, handRange);
            // A positive value means pushing has the higher equity at this opponent range.
            double diff = (_copyOfGame.EquityPush - _copyOfGame.EquityFold);
            diffs.Add(diff);

            _currentStep++;

            return 100 * _currentStep / _handRanges.Count;
        }

        /// <summary>
        /// Fills _handRanges with the lower bound, then each rounded 0.05 multiple strictly between
        /// the bounds, then the upper bound. With no separate open node the bounds are 1/221 and
        /// 1.0, giving 1 + 19 + 1 = 21 values. If the player's open node has include 0.50 and no
        /// exclude, the list is 1/221, 0.05 … 0.45, 0.50, which is 11 values.
        /// </summary>
        private void InitializeHandRanges(PlayerActionTreeNode thisActionNode)
        {
            // Find the ranges we're analyzing.
            double minOppHandRange = 1.0 / 221;
            double maxOppHandRange = 1.0;

            // If this is not player's open, adjust the open hand range here.
            PlayerActionTreeNode openActionNode = _copyOfGame.PlayerActionTree.FindOpenPlayerActionNode(thisActionNode.Player);
            // When a different node is this player's open, the sweep goes no wider than that open
            // range. Its exclude part, if it has one, becomes the lower bound.
            if ((openActionNode != null) && (openActionNode.Path != thisActionNode.Path))
            {
                maxOppHandRange = openActionNode.HandRange.IncludeRange;
                if (0 < openActionNode.HandRange.ExcludeRange)
                {
                    minOppHandRange = openActionNode.HandRange.ExcludeRange;
                }
            }

            // Start with the existing hand range, if this node has one.
            if (_handRanges == null)
            {
                _handRanges = new List<double>();
            }
            _handRanges.Clear();
            _handRanges.Add(minOppHandRange);

            // Add the nice rounding numbers.
            for (int i = 0; i <= MAX_STEP_COUNT; i++)
            {
                // Rounding to two places removes floating-point drift; for example, 0.05 * 3
                // yields 0.15000000000000002 before rounding.
                double pushRange = Math.Round(_stepSize * i, 2);
                // double.Epsilon is the smallest positive double, so at these sizes both tests act
                // as plain strict comparisons. A multiple equal to a bound is skipped, so the
                // bound is not listed twice.
                if ((pushRange > minOppHandRange + double.Epsilon) &&
                    (pushRange < maxOppHandRange - double.Epsilon))
                {
                    _handRanges.Add(pushRange);
                }
            }

            // Add the max at the end.
            _handRanges.Add(maxOppHandRange);
        }

        /// <summary>
        /// For the empty key it returns a single edge line, or null when there is no game. For a
        /// node path it returns the cached series, or builds one only after ComputeData has stored
        /// diffs for that path; otherwise it returns null.
        /// </summary>
        public ISeriesDataModel[] GetChartSeriesDataModels(string key)
        {
            ISeriesDataModel[] models = null;

            // Show the edge for the top level
            if (string.Empty == key)
            {
                if (_game != null)
                {
                    models = new EdgeSeriesDataModel[] { 
                        new EdgeSeriesDataModel(_game.Hero.HeroEdge)
                    };
                }
            }
            else
            {
                if (!_seriesDataModels.TryGetValue(key, out models))
                {
                    List<double> diffs = null;
                    if (_opponentDiffs.TryGetValue(key, out diffs))
                    {
                        // _copyOfGame exists here because diffs are stored only by ComputeData,
                        // after it has made the copy.
                        PlayerActionTreeNode thisActionNode = _copyOfGame.PlayerActionTree.FindNode(key);
                        // The series receives the live _handRanges and diffs lists, not copies, so
                        // steps computed after caching show up in the cached series.
                        models = new DiffSeriesDataModel[] { 
                            new DiffSeriesDataModel(
                                thisActionNode.Label,
                                _handRanges,
                                diffs
                            )
                        };
                        _seriesDataModels[key] = models;
                    }
                }
            }
            return models;
        }
        #endregion

        public override string ToString()
        {
            return Title;
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(DiffDataModel));
    }

    /// <summary>
    /// Chart series over two parallel lists, hand range fractions and diffs, with both shown as
    /// percents.
    /// </summary>
    public class DiffSeriesDataModel : ISeriesDataModel
    {
        private List<double> _opponentHandRanges;
        private List<double> _diffs;
        private string _name = string.Empty;

        public DiffSeriesDataModel(string name, List<double> handRanges, List<double> opponentDiffs)
        {
            _name = name;
            _opponentHandRanges = handRanges;
            _diffs = opponentDiffs;
        }

        #region ISeriesDataModel Members

        public string Name
        {
            get { return _name; }
        }

        public int XCount
        {
            // Steps not yet computed have no diff, so only the computed ones are points.
            get { return Math.Min(_opponentHandRanges.Count, _diffs.Count); }
        }

        public SeriesType SeriesType
        {
            get { return SeriesType.SplineArea; }
        }

        public Color SeriesColor
        {
            get { return Color.Empty; }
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
            return 100.0 * _opponentHandRanges[xIndex];
        }

        public double GetY(int xIndex, int yIndex)
        {
            return 100.0 * _diffs[xIndex];
        }

        public string GetToolTip(int xIndex, int yIndex)
        {
            string result = string.Empty;
            if ((0 <= xIndex) && (xIndex < _diffs.Count))
            {
                // X is already a percent from GetX, so it uses a plain number format. The raw diff
                // fraction goes through the percent format, so a diff of 0.0123 shows as 1.23%.
                result = string.Format("{0}\nOpp Hand Range: {1:0}%\nDiff: {2:0.00%}", Name, GetX(xIndex), _diffs[xIndex]);
            }
            return result;
        }

        public string GetToolTip(double xValue, double[] yValues)
        {
            // Maps a percent x to the index of the nearest point, as a sweep bounded by the open
            // node's range is not evenly spaced over 0–100.
            int xIndex = 0;
            for (int i = 1; i < XCount; i++)
            {
                // Strict less-than keeps the lower index on a tie. While no diff exists yet, the
                // overload above returns an empty string.
                if (Math.Abs(GetX(i) - xValue) < Math.Abs(GetX(xIndex) - xValue))
                {
                    xIndex = i;
                }
            }
            return GetToolTip(xIndex, 0);
        }
        #endregion
    }

    /// <summary>
    /// Flat line across the whole 0 to 100 axis at the edge value. It has two points, at x 0 and
    /// 100, both at 100 times the edge, so an edge of 0.025 draws at 2.5.
    /// </summary>
    public class EdgeSeriesDataModel : ISeriesDataModel
    {
        private double _edge;

        public EdgeSeriesDataModel(double edge)
        {
            _edge = edge;
        }

        #region ISeriesDataModel Members

        public string Name
        {
            get { return "Edge"; }
        }

        public int XCount
        {
            get { return 2; }
        }

        public SeriesType SeriesType
        {
            get { return SeriesType.Line; }
        }

        public Color SeriesColor
        {
            get { return Color.Blue; }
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
            return xIndex == 0 ? 0.0 : 100.0;
        }

        public double GetY(int xIndex, int yIndex)
        {
            return 100.0 * _edge;
        }

        public string GetToolTip(int xIndex, int yIndex)
        {
            return string.Format("Edge: {0:0.00%}", _edge);
        }

        public string GetToolTip(double xValue, double[] yValues)
        {
            return string.Format("Edge: {0:0.00%}", _edge);
        }
        #endregion
    }

    /// <summary>
    /// Value holder that pairs a player ID with an action type text and an integer amount.
    /// </summary>
    struct MergeTempPlayerAction
    {
        public string PlayerID;
        public string Type;
        public int Amount;

        public MergeTempPlayerAction(string playerID, string type, int amount)
        {
            PlayerID = playerID;
            Type = type;
            Amount = amount;
        }
    }

}
