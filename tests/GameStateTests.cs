/*
 * Checks GameState's rules for turns, moves, wins, visibility, the clock and dealing on the
 * default map. The constructor registers the map's transport types with the shared card factory
 * and builds a GameMap from its sites. It installs a ScriptedState as the global
 * GameState.Instance and initializes it with standard rules, a phantom and two detectives, placed
 * on sites 1, 10 and 9. xUnit builds a new instance for each test, so every test starts from that
 * position; Dispose clears the global instance and deletes the test's save folder. Tests pass
 * absolute step numbers to Jump, and three steps make one round.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Core.Game;
using CatchThePhantom.Core;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using CatchThePhantom.Core.Maps;
using CatchThePhantom.Core.Maps.MapStructures;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules of GameState, on the default map with a phantom and two detectives.</summary>
    public class GameStateTests : IDisposable
    {
        /// <summary>
        /// Installed as GameState.Instance, so code that reads the singleton during a test sees
        /// this state.
        /// </summary>
        private readonly ScriptedState _state = new ScriptedState();
        private readonly Phantom _phantom = new Phantom { Name = "Phantom" };
        private readonly Detective _first = new Detective { Name = "First" };
        private readonly Detective _second = new Detective { Name = "Second" };
        /// <summary>
        /// A GUID in "N" format gives each test instance its own folder, so the save files of
        /// different tests do not collide.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "game-rules-" + Guid.NewGuid().ToString("N"));

        public GameStateTests()
        {
            var structure = new DefaultMapStructure();
            // Tickets are looked up by transport meaning through this shared factory, so it must
            // know the map's types before Taxi or Type is used.
            CardsFactory.Instance.InitTransportTypes(structure.AllTransportTypes);
            var map = new GameMap();
            map.InitSites(structure.AllSites);
            GameState.Instance = _state;
            // Turn order follows this array: the phantom plays step 0, First step 1 and Second
            // step 2 of each round.
            _state.Init(map, new StandartRules(), new Actor[] { _phantom, _first, _second });
            _state.Place(_phantom, Site(1));
            _state.Place(_first, Site(10));
            // Site 9 lies next to site 10 by taxi and bus, so Second stands on a neighbour of
            // First; the move tests use it as a held site.
            _state.Place(_second, Site(9));
            Directory.CreateDirectory(_folder);
            // SaveLoadFile writes under this static path, which here is the test's own folder.
            SaveLoadFile.PersistanceDataPath = _folder;
        }

        public void Dispose()
        {
            // The static singleton is cleared so that a later test does not see this state.
            GameState.Instance = null;
            Directory.Delete(_folder, true);
        }

        private Site Site(int index)
        {
            return _state.GetSite(index);
        }

        private TransportType Type(TransportMeaningEnum meaning)
        {
            // A transport type is reached through the ticket that the factory holds for its
            // meaning.
            return CardsFactory.Instance.GetTransportTicket(meaning).TransportType;
        }

        private TransportType Taxi
        {
            // Type3 is the meaning whose ticket is named Taxi in the dealt card lists.
            get { return Type(TransportMeaningEnum.Type3); }
        }

        /// <summary>Moves the actor on turn and reports its arrival.</summary>
        private void Step(int site, TransportType type)
        {
            // Captured before the move so that the arrival is reported for the actor that moved;
            // only that actor's report ends the step.
            var actor = _state.CurrentActor;
            _state.PerformMove(Site(site), type);
            _state.ReportActorReachedHisDestination(actor);
        }

        [Fact]
        public void PerformMoveRefusesAMoveWithoutRoadToAHeldSiteWithoutTicketAndASecondOne()
        {
            // The phantom goes from 1 to 2, so First, standing on 10, is on turn for the refusals
            // below.
            Step(2, Taxi);
            Assert.Throws<TransitionNotPossibleException>(() => _state.PerformMove(Site(3), Type(TransportMeaningEnum.Type1)));
            // Site 9 is held by Second, so First may not enter it.
            Assert.False(_state.IsMovePossible(Site(9)));
            Assert.Throws<TransitionNotPossibleException>(() => _state.PerformMove(Site(9), Taxi));
            // Detectives are dealt no Inkognito tickets, so this type is refused.
            Assert.Throws<TransitionNotPossibleException>(() => _state.PerformMove(Site(8), Type(TransportMeaningEnum.Inkognito)));
            Assert.Throws<TransitionNotPossibleException>(() => _state.PerformMove(Site(8), Type(TransportMeaningEnum.Type2)));
            // The returned dictionary is the one the state reads, so setting the taxi count to
            // zero here makes taxi moves impossible.
            _state.GetCardsForActor(_first)[CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type3)] = 0;
            Assert.False(_state.IsMovePossible(Site(8)));
            Assert.Throws<TransitionNotPossibleException>(() => _state.PerformMove(Site(8), Taxi));
            // None of the refused moves used up the step's decision.
            Assert.False(_state.DecisionAlreadyMadeInCurrentStep);

            _state.PerformMove(Site(4), Type(TransportMeaningEnum.Type1));
            // Once a move is accepted, any further move in the same step is refused.
            Assert.Throws<TransitionNotPossibleException>(() => _state.PerformMove(Site(85), Type(TransportMeaningEnum.Type1)));
            // First held 12 of this type, and the one accepted move leaves 11.
            Assert.Equal(11, _state.GetCardsCountForActor(_first, Type(TransportMeaningEnum.Type1)));
            Assert.Equal(4, _first.HistoryTrace.Single().ToIndex);
        }

        [Fact]
        public void OnlyTheActorOnTurnReportingAnAcceptedMoveEndsTheStep()
        {
            var completed = new List<Actor>();
            _state.OnStepCompleted += (s, e) => completed.Add(e.PlayingActor);
            // A report from the actor on turn is ignored before it has moved.
            _state.ReportActorReachedHisDestination(_phantom);
            _state.PerformMove(Site(2), Taxi);
            // A report from an actor that is not on turn is ignored.
            _state.ReportActorReachedHisDestination(_first);
            Assert.Equal(0, _state.AlreadyPlayedSteps);
            _state.ReportActorReachedHisDestination(_phantom);
            // The repeated report neither ends a second step nor raises the event again.
            _state.ReportActorReachedHisDestination(_phantom);
            Assert.Equal(1, _state.AlreadyPlayedSteps);
            Assert.Equal(new Actor[] { _phantom }, completed);
            Assert.Same(_first, _state.CurrentActor);
        }

        [Fact]
        public void ADetectiveMayMoveOntoThePhantomAndWins()
        {
            // A site held by the phantom is open to a detective, unlike a site held by the other
            // detective.
            _state.Place(_phantom, Site(8));
            _state.Jump(1);
            Assert.False(_state.HasDetectiveWon());
            Step(8, Taxi);
            Assert.True(_state.HasDetectiveWon());
        }

        [Fact]
        public void ThePhantomWinsWhenTheLastRoundEndsEvenOverACapture()
        {
            _state.Place(_phantom, Site(10));
            // Step 71 is the last step of round 24, and the phantom shares site 10 with First, so
            // this is a capture.
            _state.Jump(24 * 3 - 1);
            Assert.False(_state.HasPhantomWon());
            Assert.True(_state.HasDetectiveWon());
            // At step 72 the rounds are over: the phantom wins and the capture no longer counts.
            _state.Jump(24 * 3);
            Assert.True(_state.HasPhantomWon());
            Assert.False(_state.HasDetectiveWon());
        }

        [Fact]
        public void ThePhantomIsVisibleAfterItsMovesInTheRevealRoundsAndOnItsOwnTurnOnceSafe()
        {
            // The query is lazy, so each Jump runs while Assert.Equal enumerates it. Steps 7 and 8
            // are the detectives' turns of round 3, after the phantom moved at step 6, and the
            // same pair returns in rounds 8, 13 and 18.
            var visible = Enumerable.Range(0, 72).Where(step => { _state.Jump(step); return _state.IsPhantomVisible(_phantom); });
            Assert.Equal(new[] { 7, 8, 22, 23, 37, 38, 52, 53 }, visible);

            // Step 3 is the phantom's own turn in round 2, outside any reveal, so only the safe
            // flag makes it visible.
            _state.Jump(3);
            _state.IsSafeSituationForPhantomToShow = true;
            Assert.True(_phantom.IsVisible);
            _state.Jump(4);
            // At step 4, a detective's turn, the flag reads false again.
            Assert.False(_state.IsSafeSituationForPhantomToShow);
        }

        [Fact]
        public void RoundsUntilThePhantomIsVisibleCountToTheNextRevealThenToTheEnd()
        {
            // Round r starts at step (r-1)*3. Before a reveal, the value is minus the rounds until
            // it: round 1 gives -2 toward round 3, and round 4 gives -4 toward round 8. A reveal
            // round gives 0. After round 18, it is minus the rounds left, counting the current
            // one: round 19 gives -6 and round 24 gives -1.
            var counts = new[] { 1, 3, 4, 18, 19, 24 }.Select(round => { _state.Jump((round - 1) * 3); return _state.RoundsUntilPhantomIsVisible; });
            Assert.Equal(new[] { -2, 0, -4, 0, -6, -1 }, counts);
        }

        [Fact]
        public void TimeOfDayStartsAtNoonAndGoesOnAnHourARound()
        {
            Assert.Equal(12, _state.TimeOfDay);
            _state.Jump(4);
            // Step 4 is a third of the way into round 2, so the time is 12 + 4/3 hours.
            Assert.Equal(13 + 1f / 3, _state.TimeOfDay, 4);
            _state.Jump(3 * 13);
            // Step 39 is 13 rounds in, and 12 + 13 = 25 wraps to 1.
            Assert.Equal(1, _state.TimeOfDay, 4);
        }

        [Fact]
        public void TheSeatRotationReadsZeroWhileDisabledAndComesBack()
        {
            _state.CurrentPlayerRotation = 45;
            _state.CurrentPlayerAxisRotation = 90;
            _state.RotationDisabled = true;
            // While rotation is disabled both values read 0, but the values that were set are
            // kept.
            Assert.Equal(0, _state.CurrentPlayerRotation);
            Assert.Equal(0, _state.CurrentPlayerAxisRotation);
            _state.RotationDisabled = false;
            Assert.Equal(45, _state.CurrentPlayerRotation);
            Assert.Equal(90, _state.CurrentPlayerAxisRotation);
        }

        [Fact]
        public void InitFromASavedStateRestoresStepsPositionsTicketsAndHistory()
        {
            Step(2, Taxi);
            // The phantom goes from 1 to 2, then First from 10 to 8, both by taxi.
            Step(8, Taxi);
            // With nonPublic set to true, Activator may also use a constructor that is not public.
            var saved = (GameState)Activator.CreateInstance(typeof(GameState), true);
            saved.Init(_state);
            Assert.True(SaveLoadFile.SaveFile("/state.sav", saved));
            var loaded = SaveLoadFile.LoadFile<GameState>("/state.sav");

            var restored = new ScriptedState();
            GameState.Instance = restored;
            restored.Init(loaded);
            Assert.Equal(2, restored.AlreadyPlayedSteps);
            Assert.Equal("Second", restored.CurrentActor.Name);
            // The sites are listed in turn order: phantom, First, Second.
            Assert.Equal(new[] { 2, 8, 9 }, restored.Actors.Select(a => restored.GetCurrentSiteForActor(a).Index));
            // First was dealt 10 taxi tickets and used one of them.
            Assert.Equal(9, restored.GetCardsCountForActor(restored.Actors[1], Taxi));
            Assert.Equal(8, restored.Actors[1].HistoryTrace.Single().ToIndex);
            // Two steps is still round 1, two rounds before the reveal in round 3.
            Assert.Equal(-2, restored.RoundsUntilPhantomIsVisible);
            // First still holds site 8 after the load, so Second cannot enter it.
            Assert.False(restored.IsMovePossible(restored.GetSite(8)));
            restored.PerformMove(restored.GetSite(10), Taxi);
            // Second spent one of its 10 taxi tickets going from 9 to 10.
            Assert.Equal(9, restored.GetCardsCountForActor(restored.Actors[2], Taxi));
        }

        [Fact]
        public void StandardRulesDrawDistinctStartSites()
        {
            var actors = Enumerable.Range(0, 20).Select(i => (Actor)new Detective()).ToList();
            var rules = new StandartRules();
            rules.Init(_state.Map, actors);
            var sites = actors.Select(rules.GetInitialPositionFor).ToList();
            Assert.Equal(20, sites.Distinct().Count());
            Assert.All(sites, s => Assert.InRange(s, 1, 99));
            // Only actors passed to Init get a start site; the lookup for any other actor throws
            // KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => rules.GetInitialPositionFor(_phantom));
        }

        /// <summary>
        /// An actor that is neither a phantom nor a detective, so it is dealt nothing.
        /// </summary>
        private class Bystander : Actor
        {
            public override bool IsVisible
            {
                get { return true; }
            }
        }

        [Fact]
        public void StandardRulesDealTicketsByTheChosenAmount()
        {
            var rules = new StandartRules();
            // Formats each dealt card as its name and count, joined in the order the dictionary
            // enumerates them.
            Func<Actor, string> deal = a => string.Join(",", rules.GetInitialCardPossessionFor(a).Select(c => c.Key.Name + " " + c.Value));
            var amounts = new Dictionary<DetectiveCardsAmount, string>
            {
                { DetectiveCardsAmount.Default, "Tram 12,Bus 11,Taxi 10,Train 0,Ship 0" },
                { DetectiveCardsAmount.Normal, "Tram 12,Bus 11,Taxi 10,Train 0,Ship 0" },
                { DetectiveCardsAmount.High, "Tram 13,Bus 12,Taxi 11,Train 0,Ship 0" },
                { DetectiveCardsAmount.Low, "Tram 11,Bus 10,Taxi 9,Train 0,Ship 0" }
            };
            foreach (var amount in amounts)
            {
                // The rules are never given an amount directly; each deal in the loop follows the
                // amount set on the state's settings.
                _state.Settings.DetectiveCardsAmount = amount.Key;
                Assert.Equal(amount.Value, deal(_first));
            }
            // The phantom gets 25 of every transport ticket, plus one Chute and two Inkognito
            // cards.
            Assert.Equal("Tram 25,Bus 25,Taxi 25,Train 25,Ship 25,Chute 1,Inkognito 2", deal(_phantom));
            // An empty deal joins to an empty string.
            Assert.Equal("", deal(new Bystander()));
        }
    }
}
