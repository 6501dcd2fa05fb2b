using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BradeBex
{
    public interface IPokerSiteManager
    {
        List<string> PokerSiteIDs { get; }
        List<TournamentStructure> GetTournamentStructures(string pokerSiteID);
        string GetDefaultTournamentStructure(string pokerSiteID, Options appOptions);
    }

    /// <summary>
    /// Reads the poker sites and their tournament structures from PokerSites.xml, which ships
    /// beside the program.
    /// </summary>
    public class PokerSiteManager : IPokerSiteManager
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(PokerSiteManager));

        private List<string> _pokerSiteIDs = new List<string>();
        private Dictionary<string, List<TournamentStructure>> _structures = new Dictionary<string, List<TournamentStructure>>();
        private Dictionary<string, string> _defaultStructures = new Dictionary<string, string>();

        #region Constructor(s)
        public PokerSiteManager()
        {
            // Loaded from the program's folder rather than the working directory, so it is found
            // wherever the program is started from.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PokerSites.xml");
            log.DebugFormat("Loading {0}", path);
            // A missing or malformed file throws here, and the manager is not created.
            foreach (XElement site in XDocument.Load(path).Root.Elements("PokerSite"))
            {
                // A missing Name gives a null key, which the dictionaries reject. A duplicate name
                // is listed twice, and its second entry replaces the first in the dictionaries.
                string id = (string)site.Attribute("Name");
                _pokerSiteIDs.Add(id);
                _defaultStructures[id] = (string)site.Attribute("DefaultTournamentStructure");
                // ToList reads the structures now, while the document is loaded. An (int) cast on
                // a missing attribute throws.
                _structures[id] = site.Elements("TournamentStructure").Select(s => new TournamentStructure(
                    (string)s.Attribute("Name"),
                    (int)s.Attribute("ChipCount"),
                    (int)s.Attribute("PlayerCount"),
                    (int)s.Attribute("MinimumPlayerCount"),
                    (string)s.Attribute("Levels"))).ToList();
            }
        }
        #endregion

        #region IPokerSiteManager Members
        public List<string> PokerSiteIDs
        {
            get { return _pokerSiteIDs; }
        }

        /// <summary>
        /// An unknown site has no structures.
        /// </summary>
        public List<TournamentStructure> GetTournamentStructures(string pokerSiteID)
        {
            List<TournamentStructure> result;
            // An unknown site gets a new empty list each time, not a shared one.
            return _structures.TryGetValue(pokerSiteID, out result) ? result : new List<TournamentStructure>();
        }

        public string GetDefaultTournamentStructure(string pokerSiteID, Options appOptions)
        {
            string result;
            // An unknown site has no default and gets the empty string.
            return _defaultStructures.TryGetValue(pokerSiteID, out result) ? result : string.Empty;
        }
        #endregion
    }

    /// <summary>
    /// A tournament's starting chips, its seats, the fewest players a quiz question may have,
    /// and its blind levels.
    /// </summary>
    public class TournamentStructure
    {
        private string _name;

        public TournamentStructure(string name, int chipCount, int playerCount, int minimumPlayerCount, string levels)
        {
            _name = name;
            ChipCount = chipCount;
            PlayerCount = playerCount;
            MinimumPlayerCount = minimumPlayerCount;
            // Levels are separated by spaces, and repeated spaces are ignored. For example, "10/20
            // 15/30" gives two levels.
            Levels = levels.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(l => new Level(l)).ToList();
        }

        public int ChipCount { get; private set; }
        public int PlayerCount { get; private set; }
        public int MinimumPlayerCount { get; private set; }
        public List<Level> Levels { get; private set; }

        /// <summary>
        /// The level whose text is levelDescription, or null.
        /// </summary>
        public Level GetLevel(string levelDescription)
        {
            // The match is on the exact level text.
            return Levels.FirstOrDefault(l => l.ToString() == levelDescription);
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// A blind level, written "small/big".
        /// </summary>
        public class Level
        {
            private string _description;

            public Level(string description)
            {
                _description = description;
                BigBlind = ParseBigBlind(description);
            }

            public int BigBlind { get; private set; }

            /// <summary>
            /// The signed distance in big blind from the level given as text to this one.
            /// </summary>
            public int Compare(string levelDescription)
            {
                // If this level is 15/30 and the argument is "10/20", the result is 30 - 20 = 10.
                // The result is positive when this level is higher.
                return BigBlind - ParseBigBlind(levelDescription);
            }

            public override string ToString()
            {
                return _description;
            }

            private static int ParseBigBlind(string description)
            {
                // The text after the first '/' is parsed. Text without '/' is parsed whole, so
                // "20" gives 20. Text that is not a number, such as "Any", throws FormatException.
                return int.Parse(description.Substring(description.IndexOf('/') + 1));
            }
        }
    }
}
