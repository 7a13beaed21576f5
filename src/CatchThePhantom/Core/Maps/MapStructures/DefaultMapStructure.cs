/*
 * Builds the default board in memory: seven transport types and an undirected road network, from
 * which a list of sites with their neighbour lists is derived. The constructor first creates the
 * transport types, then records every connection through AddConnections. AddConnections merges
 * repeated mentions of the same pair of sites into one Road and collects the transport types on
 * it. Only after all roads exist does the constructor turn them into Site objects via PickRoads.
 * AllSites and AllTransportTypes return the field lists themselves rather than copies.
 */
using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityExtensions.Libs;

namespace CatchThePhantom.Core.Maps.MapStructures
{
    /// <summary>
    /// Nothing in this class changes its lists once the constructor has returned.
    /// </summary>
    public class DefaultMapStructure
    {
        /// <summary>
        /// Built last in the constructor, from the finished road list.
        /// </summary>
        private List<Site> _allSites;
        /// <summary>
        /// One entry per unordered pair of sites; a road's Site1Indx is the fromIndex of the first
        /// AddConnections call that linked that pair.
        /// </summary>
        private List<Road> _allRoads;
        /// <summary>
        /// The order here is the order AllTransportTypes reports.
        /// </summary>
        private List<TransportType> _allTransportTypes;

        public DefaultMapStructure()
        {
            // Each mode gets a distinct TransportMeaning; because TransportType equality looks
            // only at that value, the Contains check in AddConnections treats two instances with
            // the same meaning as the same mode.
            TransportType tram = new TransportType()
            {
                Color = "#EB281A",
                Name = "Tram",
                TransportMeaning = TransportMeaningEnum.Type1
            };

            TransportType autobus = new TransportType()
            {
                Color = "#F2F222",
                Name = "Bus",
                TransportMeaning = TransportMeaningEnum.Type2
            };

            TransportType taxi = new TransportType()
            {
                Color = "#06BA15",
                Name = "Taxi",
                TransportMeaning = TransportMeaningEnum.Type3
            };

            TransportType vlak = new TransportType()
            {
                Color = "#995E00",
                Name = "Train",
                TransportMeaning = TransportMeaningEnum.Type4
            };

            TransportType lod = new TransportType()
            {
                Color = "#1114BA",
                Name = "Ship",
                TransportMeaning = TransportMeaningEnum.Type5
            };

            TransportType kanal = new TransportType()
            {
                Color = "#AAACAD",
                Name = "Chute",
                TransportMeaning = TransportMeaningEnum.Type6
            };

            TransportType inkognito = new TransportType()
            {
                Color = "#000000",
                Name = "Inkognito",
                TransportMeaning = TransportMeaningEnum.Inkognito
            };

            _allTransportTypes = new List<TransportType>()
            {
                tram,
                autobus,
                taxi,
                vlak,
                lod,
                kanal,
                inkognito
            };

            // 300 is only an initial capacity; the list grows if more roads are added.
            _allRoads = new List<Road>(300);

            // Calls list each site's links per transport mode, and most pairs appear from both
            // ends; only the first mention creates a Road, later ones just add a missing type.
            // This call creates taxi roads 1–2, 1–4 and 1–5, and the later taxi call for site 2
            // linking back to 1 finds road 1–2 already carrying taxi and changes nothing.
            AddConnections(1, taxi, 2, 4, 5);
            AddConnections(1, autobus, 6);
            AddConnections(2, taxi, 1, 4, 5);
            AddConnections(2, tram, 7);
            AddConnections(3, tram, 4);
            AddConnections(4, tram, 3, 10);
            AddConnections(5, taxi, 1, 2, 4, 8);
            AddConnections(5, autobus, 8);
            AddConnections(6, tram, 7);
            // This call creates road 6–12 with taxi, and the next call finds it and adds bus. The
            // later bus and taxi calls from site 12 back to 6 find both types present and add
            // nothing, leaving one road 6–12 carrying taxi and bus.
            AddConnections(6, taxi, 12);
            AddConnections(6, autobus, 1, 9, 12, 13);
            // Train link 6–18; the train call from site 18 later reuses this road.
            AddConnections(6, vlak, 18);
            AddConnections(7, tram, 2, 11);
            AddConnections(8, taxi, 5, 9, 10);
            AddConnections(8, autobus, 5, 9);
            AddConnections(9, taxi, 8, 10, 11, 48, 49, 50);
            AddConnections(9, autobus, 6, 8, 10, 50);
            // Road 4–10 already exists from site 4's tram call, so only tram road 10–85 is new
            // here; site 85's later tram call back to 10 reuses it.
            AddConnections(10, tram, 4, 85);
            AddConnections(10, taxi, 8, 9, 48, 49, 50, 11);
            AddConnections(10, autobus, 9, 37);
            AddConnections(11, tram, 7, 93);
            AddConnections(11, taxi, 9, 10, 48, 49, 50, 52);
            AddConnections(12, autobus, 6, 13, 52);
            AddConnections(12, taxi, 6, 15, 52);
            AddConnections(13, autobus, 6, 12, 14);
            AddConnections(14, taxi, 25, 15, 16, 18);
            AddConnections(14, autobus, 13, 19, 26);
            AddConnections(15, taxi, 12, 14, 16, 18, 25);
            AddConnections(16, taxi, 14, 15, 18, 25);
            AddConnections(16, tram, 25, 53);
            AddConnections(17, taxi, 18, 55, 61);
            AddConnections(17, tram, 99);
            AddConnections(18, taxi, 14, 15, 16, 17, 25);
            AddConnections(18, vlak, 6, 28);
            AddConnections(19, autobus, 14, 26, 20, 54);
            AddConnections(20, autobus, 19, 22);
            AddConnections(21, taxi, 22, 25);
            AddConnections(22, taxi, 23, 21);
            AddConnections(22, autobus, 23, 20);
            AddConnections(23, taxi, 22, 24);
            AddConnections(23, autobus, 22, 26);
            AddConnections(24, taxi, 23, 25);
            AddConnections(25, taxi, 21, 24, 14, 15, 16, 18);
            AddConnections(25, tram, 16);
            AddConnections(26, autobus, 23, 14, 19);
            AddConnections(27, taxi, 28);
            AddConnections(27, tram, 30);
            AddConnections(28, taxi, 27, 30);
            AddConnections(28, vlak, 18, 104);
            AddConnections(29, vlak, 104);
            // Ship roads 29–30 and 29–62 are created here, and the ship calls from 30 and 62 back
            // to 29 reuse them.
            AddConnections(29, lod, 30, 62);
            AddConnections(30, taxi, 28, 31);
            AddConnections(30, tram, 27, 34);
            AddConnections(30, lod, 29, 62);
            AddConnections(31, taxi, 30, 34);
            AddConnections(32, taxi, 34);
            AddConnections(32, autobus, 33, 35);
            AddConnections(33, autobus, 32);
            AddConnections(34, taxi, 31, 32, 61);
            AddConnections(34, tram, 30, 61);
            AddConnections(35, autobus, 32, 64);
            AddConnections(36, taxi, 38, 40);
            AddConnections(37, taxi, 38, 45);
            AddConnections(37, autobus, 10, 38, 39);
            AddConnections(38, taxi, 36, 37, 40);
            AddConnections(38, autobus, 37, 39, 40);
            AddConnections(39, taxi, 43, 41, 42);
            AddConnections(39, tram, 40, 44, 86);
            AddConnections(39, autobus, 38, 37);
            AddConnections(40, taxi, 36, 38);
            AddConnections(40, tram, 39, 86);
            AddConnections(40, autobus, 38, 78);
            AddConnections(41, taxi, 39, 43, 42, 86);
            AddConnections(42, taxi, 39, 43, 41, 86, 44, 74);
            AddConnections(43, taxi, 45, 39, 41, 42, 44);
            AddConnections(44, taxi, 43, 42, 74, 46);
            AddConnections(44, tram, 39, 47);
            AddConnections(45, taxi, 43, 37, 48, 49, 47);
            AddConnections(46, taxi, 44, 74, 47);
            AddConnections(47, taxi, 46, 45, 48, 49, 74);
            AddConnections(47, tram, 44, 85);
            AddConnections(48, taxi, 4, 10, 9, 11, 50, 49, 47, 45);
            AddConnections(49, taxi, 10, 48, 45, 47, 50);
            AddConnections(49, autobus, 37, 87);
            AddConnections(50, taxi, 52, 11, 9);
            AddConnections(50, autobus, 9, 51);
            AddConnections(51, autobus, 50, 87, 94);
            AddConnections(52, taxi, 12, 50, 11);
            AddConnections(52, autobus, 12, 94);
            AddConnections(53, taxi, 16, 57, 58, 99);
            AddConnections(53, tram, 16, 99);
            AddConnections(53, autobus, 54, 94);
            AddConnections(54, taxi, 17, 16, 56, 58, 59, 55, 99);
            AddConnections(54, autobus, 61, 53, 19);
            AddConnections(55, taxi, 17, 61, 60, 59, 56);
            AddConnections(56, taxi, 58, 16, 54, 55);
            AddConnections(57, taxi, 99, 53, 95, 58);
            AddConnections(58, taxi, 56, 57, 53, 59, 99, 54, 55);
            AddConnections(59, taxi, 55, 60, 100, 99, 58, 56, 54);
            AddConnections(60, taxi, 61, 55, 100, 59);
            AddConnections(60, tram, 61, 98, 99);
            AddConnections(61, taxi, 34, 62, 17, 55, 60, 59, 63);
            AddConnections(61, autobus, 64, 105, 54);
            AddConnections(61, tram, 60, 34);
            AddConnections(62, taxi, 61, 64, 105);
            AddConnections(62, lod, 30, 29, 101);
            AddConnections(63, taxi, 61, 60, 106, 102, 108, 105);
            AddConnections(64, taxi, 62, 105, 71, 70);
            AddConnections(64, autobus, 65, 35, 61, 105);
            AddConnections(65, taxi, 69, 68);
            AddConnections(65, autobus, 68, 64);
            AddConnections(66, taxi, 67);
            AddConnections(67, taxi, 66, 68, 72);
            AddConnections(67, autobus, 68, 114);
            AddConnections(68, taxi, 69, 65, 67, 72);
            AddConnections(68, autobus, 67, 65);
            AddConnections(69, taxi, 65, 68, 73);
            AddConnections(70, taxi, 71, 64);
            AddConnections(71, taxi, 64, 70, 107);
            AddConnections(72, taxi, 68, 67, 73);
            AddConnections(73, taxi, 69, 72);
            AddConnections(74, taxi, 47, 46, 44, 42, 75, 76);
            AddConnections(75, taxi, 74, 77, 81);
            AddConnections(76, taxi, 74, 82);
            AddConnections(76, tram, 83);
            AddConnections(77, taxi, 75);
            AddConnections(77, autobus, 81);
            AddConnections(78, taxi, 86, 79, 119);
            AddConnections(78, autobus, 40, 119, 118, 129);
            AddConnections(78, lod, 125, 142);
            AddConnections(79, taxi, 86, 78, 119, 120, 80);
            AddConnections(79, autobus, 80);
            AddConnections(80, taxi, 79, 119, 120, 81, 121, 122);
            AddConnections(80, autobus, 121, 79, 81);
            AddConnections(81, taxi, 82, 75, 121, 122, 120, 80);
            AddConnections(81, autobus, 77, 121, 80);
            AddConnections(82, taxi, 81, 76, 84, 83);
            AddConnections(83, taxi, 84, 82, 136);
            AddConnections(83, autobus, 121, 135, 90, 87);
            AddConnections(83, tram, 76, 90);
            AddConnections(84, taxi, 83, 82, 85, 88);
            AddConnections(85, taxi, 87, 88, 84);
            AddConnections(85, tram, 10, 47, 90);
            AddConnections(86, taxi, 41, 42, 78, 79, 119);
            AddConnections(86, tram, 40, 119, 39);
            AddConnections(87, taxi, 93, 85, 89);
            AddConnections(87, autobus, 90, 83, 94, 49);
            AddConnections(88, taxi, 84, 85, 89, 90);
            AddConnections(89, taxi, 87, 88, 90, 92);
            AddConnections(90, taxi, 88, 89, 92, 96, 139);
            AddConnections(90, autobus, 83, 87);
            AddConnections(90, tram, 85, 91, 138, 137, 83);
            AddConnections(91, tram, 138, 90, 93, 99);
            AddConnections(92, taxi, 93, 89, 95, 90, 139, 96);
            AddConnections(93, taxi, 87, 92, 94);
            AddConnections(93, tram, 91, 11);
            AddConnections(94, taxi, 93, 95);
            AddConnections(94, autobus, 87, 51, 53, 52);
            AddConnections(95, taxi, 94, 92, 57, 98, 99);
            AddConnections(96, taxi, 98, 97, 139, 90, 92);
            AddConnections(97, taxi, 98, 139, 96);
            AddConnections(97, tram, 98, 91, 140);
            AddConnections(98, taxi, 101, 100, 99, 95, 97, 96);
            AddConnections(98, tram, 97, 102, 99, 60);
            AddConnections(99, taxi, 95, 98, 100, 53, 57, 58, 56, 59, 54, 55);
            AddConnections(99, tram, 91, 98, 53, 17, 60);
            AddConnections(100, taxi, 98, 99, 60, 59);

            // Sites are built only after every AddConnections call, because PickRoads reads
            // _allRoads as it is at this moment; roads added later would be absent from the
            // neighbour lists.
            _allSites = new List<Site>();
            // Creates sites 1 through 99, one per index, each with its neighbour list from
            // PickRoads.
            for (int i = 1; i < 100; i++)
            {
                _allSites.Add(new Site() {Index = i, Neighbours = PickRoads(i, _allRoads)});
            }
        }

        public List<Site> AllSites
        {
            get { return _allSites; }
        }

        public List<TransportType> AllTransportTypes
        {
            get { return _allTransportTypes; }
        }

        /// <summary>
        /// Scans every road for each site, so building all sites costs sites times roads. Each
        /// match becomes a pair of the index at the far end and the road itself; for site 6, road
        /// 6–12 yields (12, that road).
        /// </summary>
        private List<Tuple<int, Road>> PickRoads(int forSite, IEnumerable<Road> allRoads)
        {
            return allRoads
                .Where(r => r.IsAttaching(forSite))
                .Select(r => Tuple.New(r.GetOtherEnd(forSite), r))
                .ToList();
        }

        /// <summary>
        /// Links fromIndex to each target with the given type. Roads are undirected, since
        /// IsAttaching checks both ends, so a pair listed earlier from either side is found and
        /// reused, and a single mention from one side is enough to create the road. An existing
        /// road gets the type only when it lacks a TransportType with the same meaning.
        /// </summary>
        private void AddConnections(int fromIndex, TransportType type, params int[] toIndices)
        {
            // Computed once before the loop, so a target repeated within one call's toIndices is
            // not found on its second pass and gets a second road.
            var roadsFromVertex = _allRoads.Where(r => r.IsAttaching(fromIndex)).ToList();
            foreach (var to in toIndices)
            {
                // Because the candidates already touch fromIndex, touching the target as well
                // identifies the road between the two sites.
                var road = roadsFromVertex.FirstOrDefault(r => r.IsAttaching(to));
                if (road == null)
                {
                    //add new road
                    _allRoads.Add(new Road()
                    {
                        Site1Indx = fromIndex,
                        Site2Indx = to,
                        TransportTypes = new List<TransportType>() { type }
                    });
                }
                else if (!road.TransportTypes.Contains(type))
                {
                    // The road holds the TransportType instance itself, so the same instance can
                    // sit on many roads.
                    road.TransportTypes.Add(type);
                }
            }
        }
    }
}
