using System;
using System.Collections.Generic;
using System.Linq;

namespace BradeBex
{
    /// <summary>
    /// Simulates many versions of one game, each with every node's range drawn at random, and
    /// collects the hero's push-minus-fold diff for each node's range steps.
    /// </summary>
    public class GameSimulator
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(GameSimulator));

        private const int SIMULATION_COUNT = 100;
        private const int SEED = 7;

        private static GameSimulator s_instance = new GameSimulator();

        private Game _game;
        private Random _random;
        private Dictionary<string, DiffAccumulatorCollection> _accumulators = new Dictionary<string, DiffAccumulatorCollection>();

        public static GameSimulator Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Setting a game starts a new run; null clears it.
        /// </summary>
        public Game Game
        {
            get { return _game; }
            set
            {
                _game = value;
                _random = new Random(SEED);
                _accumulators.Clear();
                StepCount = 0;
                Histogram = null;
                if (_game != null)
                {
                    Histogram = new Histogram();
                    foreach (PlayerActionTreeNode node in _game.PlayerActionTree.Nodes)
                    {
                        _accumulators[node.Path] = new DiffAccumulatorCollection();
                    }
                }
            }
        }

        /// <summary>
        /// The number of simulations so far.
        /// </summary>
        public int StepCount { get; private set; }

        public Histogram Histogram { get; private set; }

        /// <summary>
        /// The node's accumulators, or null.
        /// </summary>
        public DiffAccumulatorCollection GetAccumulators(string key)
        {
            DiffAccumulatorCollection result;
            return _accumulators.TryGetValue(key, out result) ? result : null;
        }

        /// <summary>
        /// Adds one simulation and returns the percent done, or -1 without a game.
        /// </summary>
        public int AddGameSimulation()
        {
            if (_game == null)
            {
                return -1;
            }
            Game game = new Game(_game);
            List<PlayerActionTreeNode> nodes = game.PlayerActionTree.Nodes;
            double[] drawn = nodes.Select(n => _random.NextDouble()).ToArray();
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].HandRange = new HandRange(drawn[i]);
            }
            game.PlayerActionTree.ClearCache();
            Histogram.Diffs.Add(game.EquityPush - game.EquityFold);

            for (int i = 0; i < nodes.Count; i++)
            {
                DiffAccumulatorCollection accumulators = _accumulators[nodes[i].Path];
                for (int step = 0; step < accumulators.StepCount; step++)
                {
                    nodes[i].HandRange = new HandRange(accumulators.IndexToHandRange(step));
                    nodes[i].ClearCache();
                    accumulators.Accumulators[step].Add(game.EquityPush - game.EquityFold);
                }
                nodes[i].HandRange = new HandRange(drawn[i]);
                nodes[i].ClearCache();
            }
            StepCount++;
            log.DebugFormat("StepCount={0}", StepCount);
            return 100 * StepCount / SIMULATION_COUNT;
        }
    }

    /// <summary>
    /// The hero's diff in each simulated game.
    /// </summary>
    public class Histogram
    {
        private List<double> _diffs = new List<double>();

        public List<double> Diffs
        {
            get { return _diffs; }
        }
    }

    /// <summary>
    /// One accumulator for each range step of a node: 0, 5, ... 100%.
    /// </summary>
    public class DiffAccumulatorCollection
    {
        private const int STEP_COUNT = 21;
        private DiffAccumulator[] _accumulators;

        public DiffAccumulatorCollection()
        {
            _accumulators = Enumerable.Range(0, STEP_COUNT).Select(i => new DiffAccumulator()).ToArray();
        }

        public int StepCount
        {
            get { return STEP_COUNT; }
        }

        public DiffAccumulator[] Accumulators
        {
            get { return _accumulators; }
        }

        public double IndexToHandRange(int index)
        {
            return (double)index / (STEP_COUNT - 1);
        }

        public int HandRangeToIndex(double handRange)
        {
            return (int)Math.Round(handRange * (STEP_COUNT - 1));
        }
    }

    /// <summary>
    /// The least, the greatest and the mean of the diffs added.
    /// </summary>
    public class DiffAccumulator
    {
        private int _count;
        private double _sum;

        public DiffAccumulator()
        {
            MinValue = double.MaxValue;
            MaxValue = double.MinValue;
        }

        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }

        public double MeanValue
        {
            get { return (_count == 0) ? 0.0 : (_sum / _count); }
        }

        public void Add(double diff)
        {
            _count++;
            _sum += diff;
            MinValue = Math.Min(MinValue, diff);
            MaxValue = Math.Max(MaxValue, diff);
        }
    }
}
