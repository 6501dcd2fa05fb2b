using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace BradeBex
{
    /// <summary>
    /// One push-or-fold hand of a tournament. Players sit in preflop action order: everyone posts
    /// the ante, and the last two post the small and the big blind. Payouts are fractions of the
    /// prize pool, first place first.
    /// </summary>
    [XmlRoot("Game")]
    public class Game
    {
        private PlayerActionTree _playerActionTree;

        #region Constructor(s)
        public Game()
        {
            Players = new List<Player>();
        }

        /// <summary>
        /// A copy of the players and of each node's range, so that a change to the copy leaves
        /// the original as it was.
        /// </summary>
        public Game(Game game)
        {
            SmallBlind = game.SmallBlind;
            BigBlind = game.BigBlind;
            Ante = game.Ante;
            Payouts = game.Payouts;
            Players = game.Players.Select(p => p.Copy()).ToList();
            foreach (PlayerActionTreeNode node in game.PlayerActionTree.Nodes)
            {
                SetUserDefinedHandRange(node.Path, node.HandRange);
            }
        }
        #endregion

        public static Game Load(TextReader reader)
        {
            return (Game)new XmlSerializer(typeof(Game)).Deserialize(reader);
        }

        [XmlAttribute]
        public int SmallBlind { get; set; }

        [XmlAttribute]
        public int BigBlind { get; set; }

        [XmlAttribute]
        public int Ante { get; set; }

        [XmlAttribute]
        public string Payouts { get; set; }

        [XmlElement("Player", typeof(Player))]
        [XmlElement("Hero", typeof(Hero))]
        public List<Player> Players { get; set; }

        [XmlIgnore]
        public Hero Hero
        {
            get { return Players.OfType<Hero>().First(); }
        }

        [XmlIgnore]
        public PlayerActionTree PlayerActionTree
        {
            get
            {
                if (_playerActionTree == null)
                {
                    _playerActionTree = new PlayerActionTree(this);
                }
                return _playerActionTree;
            }
        }

        public void SetUserDefinedHandRange(string path, HandRange handRange)
        {
            PlayerActionTreeNode node = PlayerActionTree.FindNode(path);
            node.HandRange = new HandRange(handRange);
            node.ClearCache();
        }

        /// <summary>
        /// The hero's tournament equity, as a fraction of the prize pool, when the hero folds: the
        /// hero loses what it posted, and the pot goes to the opener, or else to the big blind.
        /// </summary>
        [XmlIgnore]
        public double EquityFold
        {
            get
            {
                int[] posted = GetPosted();
                int[] stacks = Players.Select((p, i) => p.Stack - posted[i]).ToArray();
                PlayerActionTreeNode open = PlayerActionTree.OpenNode;
                int winner = (open != null) ? Players.IndexOf(open.Player) : Players.Count - 1;
                stacks[winner] += posted.Sum();
                return GetHeroIcm(stacks);
            }
        }

        /// <summary>
        /// The hero's tournament equity when the hero pushes: each outcome (no caller, or each
        /// caller in turn, won or lost at the hero's equity against that caller's range) weighted
        /// by its chance.
        /// </summary>
        [XmlIgnore]
        public double EquityPush
        {
            get
            {
                int[] posted = GetPosted();
                int heroIndex = Players.IndexOf(Hero);
                double result = 0;
                double nobodyCalled = 1;
                foreach (PlayerActionTreeNode caller in PlayerActionTree.Nodes)
                {
                    double chance = (caller.IsOpen ? 1.0 : caller.HandRange.Size) * nobodyCalled;
                    nobodyCalled -= chance;
                    double equity = caller.GetHeroEquity(Hero.Hand);
                    int callerIndex = Players.IndexOf(caller.Player);
                    int[] put = (int[])posted.Clone();
                    put[heroIndex] = put[callerIndex] = Math.Min(Hero.Stack, caller.Player.Stack);
                    put[heroIndex] = Math.Max(put[heroIndex], posted[heroIndex]);
                    put[callerIndex] = Math.Max(put[callerIndex], posted[callerIndex]);
                    int[] stacks = Players.Select((p, i) => p.Stack - put[i]).ToArray();
                    stacks[heroIndex] += put.Sum();
                    double won = GetHeroIcm(stacks);
                    stacks[heroIndex] -= put.Sum();
                    stacks[callerIndex] += put.Sum();
                    result += chance * (equity * won + (1 - equity) * GetHeroIcm(stacks));
                }
                int[] uncalled = Players.Select((p, i) => p.Stack - posted[i]).ToArray();
                uncalled[heroIndex] += posted.Sum();
                return result + nobodyCalled * GetHeroIcm(uncalled);
            }
        }

        /// <summary>
        /// Each player's tournament equity for the given stacks, as fractions of the prize pool.
        /// </summary>
        public double[] GetIcm(int[] stacks)
        {
            double[] payouts = Payouts.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            double[] result = new double[stacks.Length];
            List<int> alive = Enumerable.Range(0, stacks.Length).Where(i => stacks[i] > 0).ToList();
            AddIcm(stacks, alive, payouts, 0, 1.0, result);
            // Busted players share the places below the players who are left.
            List<int> busted = Enumerable.Range(0, stacks.Length).Where(i => stacks[i] <= 0).ToList();
            double rest = payouts.Skip(alive.Count).Take(busted.Count).Sum();
            foreach (int player in busted)
            {
                result[player] = rest / busted.Count;
            }
            return result;
        }

        /// <summary>
        /// Malmuth-Harville: a player takes the next place with the chance of his share of the
        /// chips that are left.
        /// </summary>
        private static void AddIcm(int[] stacks, List<int> left, double[] payouts, int place, double chance, double[] result)
        {
            if ((place >= payouts.Length) || (left.Count == 0))
            {
                return;
            }
            double total = left.Sum(i => (double)stacks[i]);
            foreach (int player in left)
            {
                double p = chance * stacks[player] / total;
                result[player] += p * payouts[place];
                AddIcm(stacks, left.Where(i => i != player).ToList(), payouts, place + 1, p, result);
            }
        }

        private double GetHeroIcm(int[] stacks)
        {
            return GetIcm(stacks)[Players.IndexOf(Hero)];
        }

        /// <summary>
        /// What each player has posted: the ante, and the blinds for the last two.
        /// </summary>
        private int[] GetPosted()
        {
            int count = Players.Count;
            int[] posted = new int[count];
            for (int i = 0; i < count; i++)
            {
                int blind = (i == count - 1) ? BigBlind : ((i == count - 2) ? SmallBlind : 0);
                posted[i] = Math.Min(Players[i].Stack, Ante + blind);
            }
            return posted;
        }
    }

    public class Player
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int Stack { get; set; }

        /// <summary>
        /// The share of hands that the player pushes or calls with.
        /// </summary>
        [XmlAttribute("HandRange")]
        public double Range { get; set; }

        public Player Copy()
        {
            return (Player)MemberwiseClone();
        }
    }

    public class Hero : Player
    {
        /// <summary>
        /// The hero's hand class, such as "A9o".
        /// </summary>
        [XmlAttribute]
        public string Hand { get; set; }

        [XmlAttribute]
        public double HeroEdge { get; set; }
    }
}
