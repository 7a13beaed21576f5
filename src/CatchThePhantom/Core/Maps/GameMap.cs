/*
 * Holds the board's sites in a dictionary keyed by Site.Index; InitSites replaces the whole set
 * and GetSite returns the site for an index, or null when none is stored.
 */
using System;
using System.Collections.Generic;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;

namespace CatchThePhantom.Core.Maps
{
    [System.Serializable]
    public class GameMap
    {
        private readonly Dictionary<int, Site> _allSites = new Dictionary<int, Site>();

        public GameMap()
        {
        }

        public Dictionary<int, Site> AllSites
        {
            get { return _allSites; }
        }

        public Site GetSite(int index)
        {
            Site site;
            AllSites.TryGetValue(index, out site);
            return site;
        }

        public void InitSites(IEnumerable<Site> allSites)
        {
            if (allSites == null) throw new ArgumentNullException("Argument allSites nemoze byt NULL");

            _allSites.Clear();

            foreach (Site site in allSites)
            {
                // Indexer assignment means a later site with a repeated Index silently replaces
                // the earlier one.
                _allSites[site.Index] = site;
            }
        }
    }
}
