/*
 * Supplies the standard rule values: 24 rounds, a fixed list of phantom-visible rounds, random
 * distinct starting sites and starting ticket counts by actor kind. Init must run before
 * GetInitialPositionFor, since it stores the map and actors and fills _initialSites. That
 * dictionary is never cleared, so sites picked by an earlier Init still count as taken and its
 * entries remain.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityExtensions.Libs;

namespace CatchThePhantom.Core.Maps
{
    [System.Serializable]
    public class StandartRules : IRules
    {
        private GameMap _map;
        private List<Actor> _actors;

        private readonly ReadOnlyCollection<int>
            _phantomVisibleRoundsHumanReadable = new ReadOnlyCollection<int>(new List<int>() { 3, 8, 13, 18 });

        /// <summary>
        /// Maps each actor to the Site.Index it starts on, not to a position in the site list.
        /// </summary>
        private readonly Dictionary<Actor, int> _initialSites = new Dictionary<Actor, int>();

        public StandartRules()
        {
        }

        public void Init(GameMap map, IEnumerable<Actor> actors)
        {
            _map = map;
            _actors = new List<Actor>(actors);

            GenerateRandomInitialPositions();
        }

        private void GenerateRandomInitialPositions()
        {
            // Flattened once so a random list position can be turned into a site index.
            var rndSites = _map.AllSites.Select(kvp => kvp.Value).ToList();
            var max = rndSites.Count;

            foreach (Actor actor in _actors)
            {
                // Caps retries at 100 so more actors than sites cannot loop forever; when the cap
                // runs out, the last pick is kept even if another actor already holds it.
                int maxIterations = 100;
                int pickedVertexIndx = -1;
                do
                {
                    maxIterations -= 1;
                    // The upper bound is exclusive, so rnd stays a valid index into rndSites; an
                    // empty map leaves no valid index.
                    var rnd = Utils.GetRandomInt(max, 0);
                    pickedVertexIndx = rndSites[rnd].Index;
                } while (_initialSites.ContainsValue(pickedVertexIndx) && maxIterations > 0);

                _initialSites[actor] = pickedVertexIndx;
            }
        }

        public ReadOnlyCollection<int> PhantomVisibleRoundsHumanReadable
        {
            get { return _phantomVisibleRoundsHumanReadable; }
        }

        public int GetInitialPositionFor(Actor actor)
        {
            // Throws KeyNotFoundException for an actor that was not passed to Init.
            return _initialSites[actor];
        }

        public Dictionary<Card, int> GetInitialCardPossessionFor(Actor actor)
        {
            if (actor is Detective)
            {
                int extraTicketsAmount = 0;
                // Settings other than High and Low leave the offset at zero, giving 12, 11 and 10
                // tickets of Type1, Type2 and Type3. High gives 13, 12 and 11, and Low gives 11,
                // 10 and 9.
                switch (Game.GameState.Instance.Settings.DetectiveCardsAmount)
                {
                    case Assets.Scripts.Core.Game.DetectiveCardsAmount.High:
                        extraTicketsAmount = 1;
                        break;
                    case Assets.Scripts.Core.Game.DetectiveCardsAmount.Low:
                        extraTicketsAmount = -1;
                        break;
                }

                return new Dictionary<Card, int>()
                {
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type1),
                        12 + extraTicketsAmount},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type2),
                        11 + extraTicketsAmount},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type3),
                        10 + extraTicketsAmount},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type4), 0},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type5), 0}
                };
            }
            else if (actor is Phantom)
            {
                // With 24 rounds the phantom holds 25 of each of Type1 to Type5, one Type6 and two
                // Inkognito tickets.
                return new Dictionary<Card, int>()
                {
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type1), TotalNumberOfRounds + 1},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type2), TotalNumberOfRounds + 1},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type3), TotalNumberOfRounds + 1},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type4), TotalNumberOfRounds + 1},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type5), TotalNumberOfRounds + 1},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type6), 1},
                    {CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Inkognito), 2}
                };
            }
            // Actors that are neither Detective nor Phantom start with no cards.
            return new Dictionary<Card, int>();
        }

        public int TotalNumberOfRounds
        {
            get { return 24; }
        }

        public float StartingTime
        {
            get { return 12; }
        }
    }
}
