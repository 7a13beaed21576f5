using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Maps;
using UnityEngine;
using System;
using UnityExtensions.Libs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Scripts.Core.Game;
using UnityEngine.SceneManagement;

namespace CatchThePhantom.Core.Game
{
    using UnityExtensions.Libs;

	[Serializable]
	public class GameState
	{
        #region Protected Metody

        /// <summary>
        /// Protected, so instances come from Instance or from subclasses. Actors is a read-only
        /// view of _actors, so later Clear or AddRange calls show through it.
        /// </summary>
        protected GameState()
        {
            this.Actors = new ReadOnlyCollection<Actor>(_actors);
        }

        #endregion

        #region Eventy

        /// <summary>
        /// The field target puts NonSerialized on the event's backing delegate, so handlers are not
        /// serialized with the state.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<OnStepCompletedEventArgs> OnStepCompleted;

        [field: NonSerialized]
        public event EventHandler<OnActorTransitionEventArgs> OnActorTransitionBegin;

        [field: NonSerialized]
        public event EventHandler<OnActorTransitionEventArgs> OnActorTransitionEnded;
        
        #endregion

        #region Singleton

        protected static GameState _instance;

        /// <summary>
        /// Created on first read if none was set. The setter can replace it, and later reads return
        /// the replacement.
        /// </summary>
        public static GameState Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameState();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        #endregion

        #region Game Logika
        public bool RotationDisabled { get; set; }

        protected float _currentPlayerRotation;
        public float CurrentPlayerRotation
        {
            get
            {
                // The stored rotation is kept while disabled and is returned again once rotation
                // is re-enabled.
                if (RotationDisabled)
                {
                    return 0f;
                }
                return _currentPlayerRotation;
            }
            set
            {
                _currentPlayerRotation = value;
            }
        }

        protected float _currentPlayerAxisRotation;
        public float CurrentPlayerAxisRotation
        {
            get
            {
                if (RotationDisabled)
                {
                    return 0f;
                }
                return _currentPlayerAxisRotation;
            }
            set
            {
                _currentPlayerAxisRotation = value;
            }
        }

        protected Settings _settings;
        public Settings Settings {
            get
            {
                return _settings ?? (_settings = new Settings());
            }
            set
            {
                _settings = value;
            }
        }

        public PlayingPlayers PlayingPlayers
        {
            get
            {
                return Settings.PlayingPlayers;
            }
        }
        public GameMap Map { get; protected set; }
        public IRules Rules { get; protected set; }
        public ReadOnlyCollection<Actor> Actors { get; private set; }

        // Aktuálna pozícia každého jedného aktora
        protected readonly Dictionary<Actor, Site> _currentPositions = new Dictionary<Actor, Site>();

        // Aktuálne vlastnené karty pre jednotlivých aktorov
        protected readonly Dictionary<Actor, Dictionary<Card, int>> _cardPosessions = new Dictionary<Actor, Dictionary<Card, int>>();

        // Aktorov máme vo vnútornom zozname, lebo chceme prístup ku konštrukciám ako
        // _actors.First, Last, Skip atď ...
        protected readonly List<Actor> _actors = new List<Actor>();

        int _alreadyPlayedSteps;
        /// <summary>
        /// Pocet uz odohranych krokov hry.
        /// Aktualny poradový index pre aktora v pole _actors sa zistí
        /// modulo (%) poctom aktorov.
        /// </summary>
        public int AlreadyPlayedSteps
        {
            get
            {
                return _alreadyPlayedSteps;
            }
            protected set
            {
                // An unchanged value returns early: no round recount, no flag reset and no event.
                if (_alreadyPlayedSteps == value)
                {
                    return;
                }

                // Read before the store, so the event names the actor whose step just ended.
                var lastPlayer = CurrentActor;

                // SAVENUTIE NOVEJ HODNOTY
                _alreadyPlayedSteps = value;

                // Prepocitaj si aj cislo dalsieho kola
                RecomputeCurrentRound();

                // Reset of safe situation variable (mam ju pre fantoma)
                IsSafeSituationForPhantomToShow = false;

                // Cleared so that PerformMove accepts exactly one move in the new step.
                DecisionAlreadyMadeInCurrentStep = false;

                Debug.Log("AlreadyPlayerSteps "
                    + "--- zmeneny na: " + _alreadyPlayedSteps
                    + " [Round = " + CurrentRoundZeroBased
                    + "; currPlayerIndex = " + CurrentActorIndex
                    + "]");

                RaiseOnStepCompletedEvent(
                    new OnStepCompletedEventArgs(_alreadyPlayedSteps, lastPlayer)
                );
            }
        }
            
        public int CurrentActorIndex
        {
            get
            {
                // An empty actor list yields 0 instead of dividing by zero.
                if (_actors.Count < 1)
                {
                    return 0;
                }

                // 7 steps with 3 actors gives index 1.
                return AlreadyPlayedSteps % _actors.Count;
            }
        }

        public Actor CurrentActor
        {
            get
            {
                return _actors.Count < 1 ? null : _actors[CurrentActorIndex];
            }
        }

        int _currentRound;
        public int CurrentRoundZeroBased
        {
            get
            {
                return _currentRound;
            }
            private set
            {
                _currentRound = value;
            }
        }

        public int CurrentRoundHumanReadable {
            get {
                return CurrentRoundZeroBased + 1;
            }
        }

        public bool DecisionAlreadyMadeInCurrentStep { get; protected set; }

        public int TotalNumberOfRounds
        {
            get
            {
                // Without Rules this is 0, so HasPhantomWon is true from round 0 on.
                return Rules == null ? 0 : Rules.TotalNumberOfRounds;
            }
        }

        public float TimeOfDay
        {
            get
            {
                // This hour is used when no Rules are set.
                float startTime = 12f;
                if (Rules != null)
                {
                    startTime = Rules.StartingTime;
                }

                // Avoids dividing by zero when there are no actors.
                if (_actors.Count < 1)
                {
                    return startTime;
                }

                // One round is one hour, and each actor's turn is a fraction of that hour, wrapped
                // at 24. Start 22, round 3, actor 2 of 4: (22 + 3 + 0.5) % 24 = 1.5.
                return (startTime + CurrentRoundZeroBased + ((float)CurrentActorIndex / (float)Actors.Count)) % 24;
            }
        }

        bool _isSafeSituationForPhantomToShow;
        public bool IsSafeSituationForPhantomToShow
        {
            get
            {
                return _isSafeSituationForPhantomToShow;
            }
            set
            {
                _isSafeSituationForPhantomToShow = value;
            }
        }

        /// <summary>
        /// Vrati true ak je fantom viditelny na mape pre daneho zadaneho <c>actor</c>-a 
        /// v aktualnej <b>Round</b>-e. Inak vrati <c>false</c>.
        /// <c>actor</c> nemusi byt <c>CurrentActor</c>-om!
        /// </summary>
        /// <param name="actor">Aktor, ktoremu sa pocitaju viditelne/neviditelne sa predvadzane situacie.</param>
        public bool IsPhantomVisible(Actor actor)
        {
            int actorsCount = _actors.Count;
            if (Rules == null || actorsCount < 1)
            {
                return false;
            }

            // FindIndex gives -1 for an actor not in the list, which moves every window one step
            // earlier.
            var actorIndex = _actors.FindIndex(a => a == actor);
            // For each reveal round x (1-based), the window starts at the step after this actor's
            // own turn in that round. With 4 actors, x = 3 and actorIndex 0: lowerBound = 2*4+0+1
            // = 9 and upperBound = 12. The check below then holds for steps 9 to 11, because
            // upperBound itself is excluded.
            var visible = Rules.PhantomVisibleRoundsHumanReadable.Select(x => {
                var lowerBound = (x - 1) * actorsCount + actorIndex + 1;
                var upperBound = lowerBound + actorsCount - 1;
                var tuple = new Tuple<int, int>(lowerBound, upperBound);
                return tuple;
            })
            .FirstOrDefault(t => t.First <= AlreadyPlayedSteps && AlreadyPlayedSteps < t.Second) != null;

            // Alebo som na tahu ja a je to bezpecna situacia
            visible |= CurrentActor is Phantom && IsSafeSituationForPhantomToShow;

            return visible;
        }

        // Pocet kol pokial bude fantom videt
        public int RoundsUntilPhantomIsVisible { get; private set; }
        #endregion

        #region Metódy na manipuľáciu so stavom
        /// <summary>
        /// Inicializuj herný stav <c>GameState</c> na základe zadaných informácií.
        /// </summary>
        /// <param name='map'>Mapa aktívnej hry.</param>
        /// <param name='rules'>Zoznam pravidiel, ktorých sa hráči musia držať po dobu aktívnej hry.</param>
        /// <param name='actors'>Zoznam aktérov hry.</param>
        public void Init(GameMap map, IRules rules, IEnumerable<Actor> actors)
        {
            // Priradi mapu
            Map = map;

            // priradenie aktorov
            _actors.Clear();
            _actors.AddRange(actors);

            Rules = rules;
            // Actors wraps _actors, so Rules.Init sees the actors just added.
            Rules.Init(Map, Actors);

            // Clear actor cards
            _cardPosessions.Clear();
            foreach (var actor in _actors) {
                var kvpInitCardPossessions = Rules.GetInitialCardPossessionFor(actor);
                _cardPosessions[actor] = kvpInitCardPossessions;
            }

            // Nastav mi pociatocne pozicie hracov
            _currentPositions.Clear();
            foreach (var actor in _actors)
            {
                var startingPosIndex = Rules.GetInitialPositionFor(actor);
                _currentPositions[actor] = GetSite(startingPosIndex);
            }

            // Na zaciatku je index == 0 - teda v prvom kole
            AlreadyPlayedSteps = 0;

            // Recomputed explicitly because the setter skips all of this when steps were already
            // 0.
            RecomputeCurrentRound();
            RecomputeRoundsUntilPhantomIsVisible();
        }

        /// <summary>
        /// Inicializuj herný stav <c>GameState</c> novou inštanciou <c>GameState</c>
        /// Kopruj najdolezitejsie informacie
        /// </summary>
        /// <param name="newInstance">Nová inštancia so lepšou aspoň kvantitou informácií.</param>
        public void Init(GameState newInstance)
        {
            // copy settings
            Settings = newInstance.Settings;

            Map = newInstance.Map;

            _actors.Clear();
            _actors.AddRange(newInstance._actors);

            Rules = newInstance.Rules;

            _cardPosessions.Clear();
            foreach (var kvp in newInstance._cardPosessions)
            {
                // The inner card dictionaries are shared, not copied. Spending a ticket here also
                // changes newInstance's counts.
                _cardPosessions[kvp.Key] = kvp.Value;
            }

            _currentPositions.Clear();
            foreach (var kvp in newInstance._currentPositions)
            {
                _currentPositions[kvp.Key] = kvp.Value;
            }

            // Goes through the setter: it raises OnStepCompleted and clears the decision and
            // safe-show flags, unless the count is unchanged.
            AlreadyPlayedSteps = newInstance.AlreadyPlayedSteps;

            // Covers the case where the step count did not change and the setter returned early.
            RecomputeCurrentRound();
            RecomputeRoundsUntilPhantomIsVisible();
        }

        /// <summary>
        /// Returns the site at specified index argument.
        /// <param name="index">Index of the site being requested.</param>
        /// </summary>
        public Site GetSite(int index)
        {
            if (Map == null)
            {
                // Returns null until a map is set.
                return null;
            }
            return Map.GetSite(index);
        }

        /// <summary>
        /// Returns a value indicating whether specified site is clear from any actors restranging movement.
        /// <param name="site">Site being queried.</param>
        /// </summary>
        public bool IsSiteVacantForMove(Site site)
        {
            if (site == null)
            {
                return false;
            }

            // Only non-Phantom actors block a site. A detective may therefore move onto the
            // Phantom's site, which HasDetectiveWon then detects.
            var isVacant = _currentPositions.Where(kvp => !(kvp.Key is Phantom)).All(kvp => !kvp.Value.Equals(site));
            return isVacant;
        }

        /// <summary>
        /// Vráti aktuálnu pozíciu na mape pre práve aktívneho hráča.
        /// </summary>
        public Site GetCurrentSiteForCurrentActor()
        {
            return CurrentActor == null ? null : GetCurrentSiteForActor(CurrentActor);
        }

        /// <summary>
        /// Vráti aktuálnu pozíciu na mape pre zadaného aktora.
        /// </summary>
        public Site GetCurrentSiteForActor(Actor actor)
        {
            if (actor == null)
            {
                throw new ArgumentNullException("Argument actor nesmie byt NULL!");
            }
            Site currSite;
            // An actor without a position returns null rather than throwing.
            _currentPositions.TryGetValue(actor, out currSite);
            return currSite;
        }

        /// <summary>
        /// Vráti všetky aktuálne vlastnené karty pre zadaného <c>actor</c>-a.
        /// </summary>
        public Dictionary<Card, int> GetCardsForActor(Actor actor)
        {
            if (actor == null)
            {
                throw new NullReferenceException("actor nesmie byt NULL!");
            }
            Dictionary<Card, int> cards;
            // An actor without cards returns null.
            _cardPosessions.TryGetValue(actor, out cards);
            return cards;
        }

        /// <summary>
        /// Vráti počet kariet zadaného aktora pre daný typ dopravy.
        /// </summary>
        public int GetCardsCountForActor(Actor actor, TransportType type)
        {
            if (actor == null)
            {
                throw new NullReferenceException("actor nesmie byt NULL!");
            }
            if (type == null)
            {
                throw new NullReferenceException("type nesmie byt NULL!");
            }

            var cards = GetCardsForActor(actor);
            // Cards are matched by Name, not by reference.
            foreach (var kvp in cards)
            {
                if (kvp.Key.Name == type.Name)
                {
                    return kvp.Value;
                }
            }

            // -1 means the actor holds no card of this type. 0 means such a card is held but used
            // up.
            return -1;
        }

        /// <summary>
        /// Performs the actor move to specified site.
        /// If transition is not possible it throws <see cref="TransitionNotPossibleException"/>
        /// If this method is called repeatedly throws <see cref="TransitionNotPossibleException"/>.
        /// </summary>
        public void PerformMove(Site newSite, TransportType transportType)
        {
            // Once a move is accepted, further calls throw until the step advances.
            if (DecisionAlreadyMadeInCurrentStep)
            {
                Debug.Log(string.Format("WARNING !!! Duplicitne zavolana metoda GameState.PerformMove() v ramci jedneho kroku! Uz odohranych krokov: {0}", AlreadyPlayedSteps));
                throw new TransitionNotPossibleException("Decision was already made in this step! Multiple decisions are ignored!");
            }

            Debug.Log("ATTEMPT to perform Move @ newSite = " + newSite + ", tt = " + transportType.Name);

            // IsMovePossible only proves that some ticket fits the road. The road must also carry
            // the chosen transportType (Inkognito goes on any road), and its ticket is checked next.
            if (!IsMovePossible(newSite))
            {
                throw new TransitionNotPossibleException("Move to " + newSite + " is not possible - no route!");
            }

            Actor currActor = CurrentActor;
            if (transportType.TransportMeaning != TransportMeaningEnum.Inkognito
                && !newSite.ListAvailableTransportTypesToMeFromSite(GetCurrentSiteForActor(currActor).Index).Contains(transportType))
            {
                throw new TransitionNotPossibleException("Move to " + newSite + " is not possible by " + transportType);
            }
            var ticket = _cardPosessions[currActor].Select(kvp => kvp.Key).Where(c => c is TransportTicket).Cast<TransportTicket>().FirstOrDefault(c => c.TransportType.Equals(transportType));

            if (ticket == null)
            {
                throw new TransitionNotPossibleException("Move to " + newSite + " is not possible! "
                                                         + "No card for " + transportType);
            }

            int cnt = _cardPosessions[currActor][ticket];
            if (cnt < 1)
            {
                throw new TransitionNotPossibleException("Move to " + newSite + " is not possible! "
                                                         + "No ticket left for "
                                                         + transportType);
            }

            // Set only after every check passes, so a failed attempt can be retried within the
            // same step.
            DecisionAlreadyMadeInCurrentStep = true;

            // Prepocitanie kariet
            _cardPosessions[currActor][ticket]--;

            // Ziskame si index aktualneho miesta pred tym nez ho zmenime!
            var currSite = GetCurrentSiteForActor(currActor);

            // Zmena pozicie aktora
            _currentPositions[currActor] = newSite;

            // Vytvor article a povedz aktorovi nech si ho zaznamena
            var movement = new Movement
            {
                FromIndex = currSite.Index,
                ToIndex = newSite.Index,
                UsedCard = ticket
            };
            // The step does not advance here. It advances when ReportActorReachedHisDestination is
            // called for this actor.
            currActor.RecordMovement(movement);

            // raise event on transition begin
            RaiseOnActorTransitionBegin(currActor);
        }

        /// <summary>
        /// Vráti true ak ide tento tah, inak false ak nejde.
        /// </summary>
        public bool IsMovePossible(Site newSite)
        {
            if (newSite == null)
            {
                throw new ArgumentNullException("Argument newSite nesmie byt null!");
            }

            // Get current player
            Actor actor = CurrentActor;

            // Aktualna pozicia
            if (!_currentPositions.ContainsKey(actor))
            {
                // With no actors, CurrentActor is null, and ContainsKey(null) throws
                // ArgumentNullException before this line is reached.
                throw new FieldAccessException("Dany actor nema priradenu poziciu!");
            }

            Site currPos = _currentPositions[actor];

            // Neighbours holds (site index, road) pairs.
            Tuple<int, Road> tupleRoad =
                currPos.Neighbours.FirstOrDefault(t => t.First == newSite.Index);


            // The selected site is not a neighbour at all!
            if (tupleRoad == null)
            {
                return false;
            }


            // The selected site is a neighbour AND the site is occupied by someone else
            bool isSiteVacant = IsSiteVacantForMove(newSite);
            if (!isSiteVacant)
            {
                return false;
            }


            // The selected site is a neighbour AND it is possible to change the Cards
            //  for some of available transport types AND the transportTypes is Ticket
            List<TransportType> transportTypes = tupleRoad.Second.TransportTypes;

            // Get current Actor Cards
            Dictionary<Card, int> actorsCards = GetCardsForActor(actor);

            // Iterate over Card.name of actor's cards
            bool ticketAvailable = transportTypes.Select(tt => CardsFactory.Instance.GetTransportTicket(tt)).Any(card => actorsCards.ContainsKey(card) && actorsCards[card] > 0);

            // The lookup relies on CardsFactory returning keys equal to those in the actor's card
            // dictionary.
            return ticketAvailable;
        }

        /// <summary>
        /// Vráti <c>true</c> ak výhercom je detektív.
        /// <see cref="ReportActorReachedHisDestination(Actor)"/> 
        /// </summary>
        public bool HasDetectiveWon()
        {
            // Checked first, so reaching the last round outranks a capture on the same step.
            if (HasPhantomWon())
            {
                // No one else can win, only the Phantom can!
                return false;
            }

            // Ziskame pozicie detektivov
            var detectivesPos = _actors.Where(actor => actor is Detective)
                                        // Rad 3 - 2.3 Detektív "chytí" fantóma aj keď je na presun.
                                        .Select(actor => {
                                            var site = GetCurrentSiteForActor(actor);
                                            // A detective without a site gets -1. The filter below
                                            // drops it, together with any site index 0.
                                            return site != null ? site.Index : -1;
                                        })
                                        .Where (i => i > 0).ToList();

            // Hmm ... mozno nemame ziskane ani informaciu o detektivoch!
            if (detectivesPos.Count == 0)
            {
                return false;
            }

            // And also the phantom's positions
            var indexes = _actors
                            .Where(actor => actor is Phantom)
                            .Select(actor => GetCurrentSiteForActor(actor).Index); 
                
            // Vrat true ak je niektory fantom na jednej z detektivovych pozicii
            return indexes.Select(idx => detectivesPos.Contains(idx)).Any(b => b);
        }

        /// <summary>
        /// Vráti <c>true</c> ak výhercom je fantóm
        /// <see cref="ReportActorReachedHisDestination(Actor)"/>
        /// </summary>
        public bool HasPhantomWon()
        {
            // With 24 rounds and 4 actors, this turns true when AlreadyPlayedSteps reaches 96.
            return CurrentRoundZeroBased >= TotalNumberOfRounds;
        }


        /// <summary>
        /// Report that Actor has reached his site destination.
        /// </summary>
        public void ReportActorReachedHisDestination(Actor actor)
        {
            // Notify subscribers about the event
            RaiseOnActorTransitionEnded(actor);

            // Only the current actor's report after an accepted move advances the step. The setter
            // then clears the flag, so a repeated report only raises the event.
            if (DecisionAlreadyMadeInCurrentStep && actor.Equals(CurrentActor))
            {
                AlreadyPlayedSteps++;
            }
        }

        protected void RaiseOnStepCompletedEvent(OnStepCompletedEventArgs args)
        {
            // The delegate is null when there are no subscribers.
            if (OnStepCompleted != null)
            {
                OnStepCompleted(this, args);
            }
        }

        protected void RaiseOnActorTransitionBegin(Actor actor)
        {
            if (OnActorTransitionBegin != null)
            {
                OnActorTransitionBegin(this, new OnActorTransitionEventArgs(actor));
            }
        }

        protected void RaiseOnActorTransitionEnded(Actor actor)
        {
            if (OnActorTransitionEnded != null)
            {
                OnActorTransitionEnded(this, new OnActorTransitionEventArgs(actor));
            }
        }

        /// <summary>
        /// Prepocita hodnotu <c>CurrentRound</c> v zavislosti od hodnot <c>AlreadyPlayedSteps</c> a
        /// <c>Actors.Count</c>
        /// </summary>
        protected void RecomputeCurrentRound()
        {
            int prevRound = CurrentRoundZeroBased;

            // The times all the players have been on the 'move'
            if (_actors.Count < 1)
            {
                CurrentRoundZeroBased = 0;
            }
            else
            {
                // 7 steps with 3 actors is round 2, shown as 3.
                CurrentRoundZeroBased = AlreadyPlayedSteps / _actors.Count;
            }

            // Changed value => Recompute rounds required to obtain for phantom to reveal
            if (prevRound != CurrentRoundZeroBased)
            {
                // Recomputed only when the round changes, not on every step.
                RecomputeRoundsUntilPhantomIsVisible();
            }
        }

        protected void RecomputeRoundsUntilPhantomIsVisible()
        {
            var tmpRules = Rules;
            // Reveal rounds are 1-based, so they are compared against the human-readable round.
            var currRound = CurrentRoundHumanReadable;
            if (tmpRules == null)
            {
                RoundsUntilPhantomIsVisible = 0;
            }
                // Je dane pravidlo pre kolo nasledovnika?
            else
            {
                // Any exception raised while reading Rules leaves the previous value in place.
                try
                {
                    List<int> diffs =
                        tmpRules.PhantomVisibleRoundsHumanReadable.Select(x => currRound - x)
                           .Where(x => x <= 0)
                           .ToList();


                    // Mam na vyber pre nasledovniku? => vyber najblizsie!
                    if (diffs.Count > 0)
                    {
                        // Every diff is zero or negative, so Max picks the nearest reveal round.
                        // For current round 5 with reveals {3, 8, 13}, the diffs are {-3, -8} and
                        // the result is -3. Zero means the current round is a reveal round.
                        RoundsUntilPhantomIsVisible = diffs.Max();
                    }

                    // Po pravde ak nie je dalsie pravidlo, tak toto je posledne kolo
                    else
                    {
                        // With no reveal round left, this counts toward the end of the game
                        // instead. Round 20 of 24 gives 20 - 24 - 1 = -5.
                        RoundsUntilPhantomIsVisible = currRound - TotalNumberOfRounds - 1;
                    }
                }
                catch (Exception)
                {
                }

                Debug.Log("ROUNDS UNTIL PHANTOM IS VISIBLE ==> " + RoundsUntilPhantomIsVisible);
            }
        }

        #endregion
    }
}
