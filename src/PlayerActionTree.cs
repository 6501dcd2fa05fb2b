using System.Collections.Generic;
using System.Linq;

namespace BradeBex
{
    /// <summary>
    /// The opponents' actions that the hero's decision depends on. The first player before the
    /// hero whose range is above 0 is the opener: he has pushed, the others before the hero have
    /// folded, and the hero's push calls his. Without an opener, each player behind the hero
    /// calls with his range if nobody has called before him.
    /// </summary>
    public class PlayerActionTree
    {
        private List<PlayerActionTreeNode> _nodes = new List<PlayerActionTreeNode>();

        public PlayerActionTree(Game game)
        {
            int heroIndex = game.Players.IndexOf(game.Hero);
            Player opener = game.Players.Take(heroIndex).FirstOrDefault(p => p.Range > 0);
            if (opener != null)
            {
                _nodes.Add(new PlayerActionTreeNode(opener, true));
            }
            else
            {
                foreach (Player player in game.Players.Skip(heroIndex + 1))
                {
                    _nodes.Add(new PlayerActionTreeNode(player, false));
                }
            }
        }

        /// <summary>
        /// The nodes in action order.
        /// </summary>
        public List<PlayerActionTreeNode> Nodes
        {
            get { return _nodes; }
        }

        public PlayerActionTreeNode OpenNode
        {
            get { return _nodes.FirstOrDefault(n => n.IsOpen); }
        }

        public PlayerActionTreeNode FindNode(string path)
        {
            return _nodes.FirstOrDefault(n => n.Path == path);
        }

        /// <summary>
        /// The player's open node, or null.
        /// </summary>
        public PlayerActionTreeNode FindOpenPlayerActionNode(Player player)
        {
            return _nodes.FirstOrDefault(n => n.IsOpen && n.Player == player);
        }

        public void ClearCache()
        {
            foreach (PlayerActionTreeNode node in _nodes)
            {
                node.ClearCache();
            }
        }
    }

    /// <summary>
    /// One opponent's push or call, with the range that he takes that action with.
    /// </summary>
    public class PlayerActionTreeNode
    {
        private double? _heroEquity;

        public PlayerActionTreeNode(Player player, bool isOpen)
        {
            Player = player;
            IsOpen = isOpen;
            HandRange = new HandRange(player.Range);
            Label = player.Name + (isOpen ? " pushes" : " calls");
        }

        public Player Player { get; private set; }
        public bool IsOpen { get; private set; }
        public HandRange HandRange { get; set; }
        public string Label { get; private set; }

        public string Path
        {
            get { return Label; }
        }

        /// <summary>
        /// The hero's equity against this node's range, kept until ClearCache.
        /// </summary>
        public double GetHeroEquity(string heroHand)
        {
            if (!_heroEquity.HasValue)
            {
                _heroEquity = HandRange.GetEquity(heroHand);
            }
            return _heroEquity.Value;
        }

        public void ClearCache()
        {
            _heroEquity = null;
        }
    }
}
