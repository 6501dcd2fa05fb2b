using System;
using System.Collections.Generic;
using System.Linq;

namespace BradeBex
{
    /// <summary>
    /// The top IncludeRange of the 1326 starting hands, less the top ExcludeRange. Hands are taken
    /// in the order of their class's all-in equity against a random hand, and a class that lies
    /// on a boundary counts in part.
    /// </summary>
    public class HandRange
    {
        public HandRange(double includeRange)
        {
            IncludeRange = includeRange;
        }

        public HandRange(HandRange handRange)
        {
            IncludeRange = handRange.IncludeRange;
            ExcludeRange = handRange.ExcludeRange;
        }

        public double IncludeRange { get; set; }
        public double ExcludeRange { get; set; }

        /// <summary>
        /// The chance that a random hand lies in the range.
        /// </summary>
        public double Size
        {
            get { return Math.Max(0.0, IncludeRange - ExcludeRange); }
        }

        /// <summary>
        /// The combo-weighted mean of the hero hand's equity against each class in the range, or
        /// one half when the range lies past the last hand.
        /// </summary>
        public double GetEquity(string heroHand)
        {
            double[] equities = HandEquity.GetEquities(heroHand);
            int[] order = HandEquity.ClassOrder;
            double first = ExcludeRange * HandEquity.COMBO_COUNT;
            // A range of less than one combo counts as the one combo at its top.
            double last = Math.Max(IncludeRange * HandEquity.COMBO_COUNT, first + 1);
            double start = 0;
            double combos = 0;
            double sum = 0;
            foreach (int handClass in order)
            {
                double end = start + HandEquity.GetComboCount(handClass);
                double inside = Math.Min(end, last) - Math.Max(start, first);
                if (inside > 0)
                {
                    combos += inside;
                    sum += inside * equities[handClass];
                }
                start = end;
            }
            return (combos > 0) ? (sum / combos) : 0.5;
        }
    }

    /// <summary>
    /// All-in equities of the 169 starting hand classes, estimated once by Monte Carlo over random
    /// boards with fixed seeds, so that a run repeats exactly. A class is numbered 13 * high rank
    /// + low rank, suited when the first rank is the higher; ranks run from 2 (0) to ace (12).
    /// </summary>
    public static class HandEquity
    {
        public const int COMBO_COUNT = 1326;
        private const int CLASS_COUNT = 169;
        private const int ORDER_TRIALS = 5000;
        private const int MATCHUP_TRIALS = 1000;
        private const string RANKS = "23456789TJQKA";

        private static int[] s_classOrder;
        private static Dictionary<int, double[]> s_equities = new Dictionary<int, double[]>();
        private static readonly object s_lock = new object();

        /// <summary>
        /// The classes from the best to the worst by equity against a random hand.
        /// </summary>
        public static int[] ClassOrder
        {
            get
            {
                lock (s_lock)
                {
                    if (s_classOrder == null)
                    {
                        Random random = new Random(1);
                        double[] equities = new double[CLASS_COUNT];
                        for (int handClass = 0; handClass < CLASS_COUNT; handClass++)
                        {
                            equities[handClass] = Simulate(random, handClass, -1, ORDER_TRIALS);
                        }
                        s_classOrder = Enumerable.Range(0, CLASS_COUNT).OrderByDescending(c => equities[c]).ToArray();
                    }
                    return s_classOrder;
                }
            }
        }

        /// <summary>
        /// The equity of the hand class named like "A9o", "KQs" or "77" against each class.
        /// </summary>
        public static double[] GetEquities(string hand)
        {
            int heroClass = ParseClass(hand);
            lock (s_lock)
            {
                double[] result;
                if (!s_equities.TryGetValue(heroClass, out result))
                {
                    Random random = new Random(heroClass);
                    result = new double[CLASS_COUNT];
                    for (int handClass = 0; handClass < CLASS_COUNT; handClass++)
                    {
                        result[handClass] = Simulate(random, heroClass, handClass, MATCHUP_TRIALS);
                    }
                    s_equities[heroClass] = result;
                }
                return result;
            }
        }

        public static int GetComboCount(int handClass)
        {
            int high = handClass / 13;
            int low = handClass % 13;
            return (high == low) ? 6 : ((high > low) ? 4 : 12);
        }

        public static string GetClassName(int handClass)
        {
            int high = handClass / 13;
            int low = handClass % 13;
            if (high == low)
            {
                return new string(RANKS[high], 2);
            }
            return string.Format("{0}{1}{2}", RANKS[Math.Max(high, low)], RANKS[Math.Min(high, low)], (high > low) ? "s" : "o");
        }

        public static int ParseClass(string hand)
        {
            int first = RANKS.IndexOf(char.ToUpper(hand[0]));
            int second = RANKS.IndexOf(char.ToUpper(hand[1]));
            if ((first < 0) || (second < 0))
            {
                throw new ArgumentException("Unknown hand " + hand);
            }
            int high = Math.Max(first, second);
            int low = Math.Min(first, second);
            bool suited = hand.EndsWith("s", StringComparison.OrdinalIgnoreCase);
            return suited ? (13 * high + low) : (13 * low + high);
        }

        /// <summary>
        /// The mean share of the pot that a hand of heroClass wins against a hand of
        /// opponentClass, or against a random hand when opponentClass is -1.
        /// </summary>
        private static double Simulate(Random random, int heroClass, int opponentClass, int trials)
        {
            int[] deck = new int[52];
            int[] heroCards = new int[7];
            int[] opponentCards = new int[7];
            double won = 0;
            for (int trial = 0; trial < trials; trial++)
            {
                for (int card = 0; card < 52; card++)
                {
                    deck[card] = card;
                }
                int dealt = 0;
                DealClass(random, deck, ref dealt, heroClass, heroCards);
                if (opponentClass < 0)
                {
                    DealRandom(random, deck, ref dealt, opponentCards, 0, 2);
                }
                else
                {
                    DealClass(random, deck, ref dealt, opponentClass, opponentCards);
                }
                DealRandom(random, deck, ref dealt, heroCards, 2, 5);
                Array.Copy(heroCards, 2, opponentCards, 2, 5);
                int hero = Evaluate(heroCards);
                int opponent = Evaluate(opponentCards);
                won += (hero > opponent) ? 1.0 : ((hero == opponent) ? 0.5 : 0.0);
            }
            return won / trials;
        }

        /// <summary>
        /// Deals a random combo of the class from the cards left in the deck. The deck holds its
        /// dealt cards at the front; with only the hero's two cards out, every class has a combo left.
        /// </summary>
        private static void DealClass(Random random, int[] deck, ref int dealt, int handClass, int[] cards)
        {
            int high = handClass / 13;
            int low = handClass % 13;
            int firstRank = Math.Max(high, low);
            int secondRank = Math.Min(high, low);
            List<int> combos = new List<int>();
            for (int firstSuit = 0; firstSuit < 4; firstSuit++)
            {
                for (int secondSuit = 0; secondSuit < 4; secondSuit++)
                {
                    bool valid = (high == low) ? (firstSuit < secondSuit) : ((high > low) == (firstSuit == secondSuit));
                    if (valid && (Array.IndexOf(deck, 4 * firstRank + firstSuit, dealt) >= 0) && (Array.IndexOf(deck, 4 * secondRank + secondSuit, dealt) >= 0))
                    {
                        combos.Add(16 * firstSuit + secondSuit);
                    }
                }
            }
            int combo = combos[random.Next(combos.Count)];
            cards[0] = TakeCard(deck, ref dealt, 4 * firstRank + combo / 16);
            cards[1] = TakeCard(deck, ref dealt, 4 * secondRank + combo % 16);
        }

        private static void DealRandom(Random random, int[] deck, ref int dealt, int[] cards, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                cards[offset + i] = TakeCard(deck, ref dealt, deck[dealt + random.Next(52 - dealt)]);
            }
        }

        private static int TakeCard(int[] deck, ref int dealt, int card)
        {
            int index = Array.IndexOf(deck, card, dealt);
            deck[index] = deck[dealt];
            deck[dealt] = card;
            dealt++;
            return card;
        }

        /// <summary>
        /// The value of the best five of seven cards (card = 4 * rank + suit): the hand's category
        /// times 2^20, then up to five ranks of 4 bits that break ties.
        /// </summary>
        private static int Evaluate(int[] cards)
        {
            int[] rankCounts = new int[13];
            int[] suitMasks = new int[4];
            int rankMask = 0;
            foreach (int card in cards)
            {
                rankCounts[card / 4]++;
                suitMasks[card % 4] |= 1 << (card / 4);
                rankMask |= 1 << (card / 4);
            }

            int flushMask = 0;
            foreach (int suitMask in suitMasks)
            {
                if (CountBits(suitMask) >= 5)
                {
                    flushMask = suitMask;
                }
            }
            if (flushMask != 0 && GetStraightHigh(flushMask) >= 0)
            {
                return (8 << 20) | GetStraightHigh(flushMask);
            }

            int quads = -1;
            int trips = -1;
            int pair = -1;
            int secondPair = -1;
            for (int rank = 12; rank >= 0; rank--)
            {
                if (rankCounts[rank] == 4)
                {
                    quads = rank;
                }
                else if ((rankCounts[rank] == 3) && (trips < 0))
                {
                    trips = rank;
                }
                else if (rankCounts[rank] >= 2)
                {
                    if (pair < 0)
                    {
                        pair = rank;
                    }
                    else if (secondPair < 0)
                    {
                        secondPair = rank;
                    }
                }
            }

            if (quads >= 0)
            {
                return (7 << 20) | (quads << 4) | Kickers(rankMask & ~(1 << quads), 1);
            }
            if ((trips >= 0) && (pair >= 0))
            {
                return (6 << 20) | (trips << 4) | pair;
            }
            if (flushMask != 0)
            {
                return (5 << 20) | Kickers(flushMask, 5);
            }
            if (GetStraightHigh(rankMask) >= 0)
            {
                return (4 << 20) | GetStraightHigh(rankMask);
            }
            if (trips >= 0)
            {
                return (3 << 20) | (trips << 8) | Kickers(rankMask & ~(1 << trips), 2);
            }
            if (secondPair >= 0)
            {
                return (2 << 20) | (pair << 8) | (secondPair << 4) | Kickers(rankMask & ~(1 << pair) & ~(1 << secondPair), 1);
            }
            if (pair >= 0)
            {
                return (1 << 20) | (pair << 12) | Kickers(rankMask & ~(1 << pair), 3);
            }
            return Kickers(rankMask, 5);
        }

        /// <summary>
        /// The top rank of the best straight in the rank mask, or -1. The ace also plays low.
        /// </summary>
        private static int GetStraightHigh(int rankMask)
        {
            int mask = (rankMask << 1) | ((rankMask >> 12) & 1);
            for (int high = 12; high >= 3; high--)
            {
                if (((mask >> (high - 3)) & 0x1F) == 0x1F)
                {
                    return high;
                }
            }
            return -1;
        }

        private static int Kickers(int rankMask, int count)
        {
            int result = 0;
            for (int rank = 12; (rank >= 0) && (count > 0); rank--)
            {
                if ((rankMask & (1 << rank)) != 0)
                {
                    result = (result << 4) | rank;
                    count--;
                }
            }
            return result << (4 * count);
        }

        private static int CountBits(int mask)
        {
            int count = 0;
            for (; mask != 0; mask &= mask - 1)
            {
                count++;
            }
            return count;
        }
    }
}
