/*
 * Drives the example's menu and board scenes through the HostTest host and then checks the scene
 * objects, the global game state and the files under the data folder. The host presses buttons by
 * object name, taps sites by number, feeds drags and keys, and advances frames. Scene 0 is the
 * menu and scene 1 is the board, which StartGame or the Start button loads. The private helpers
 * read ticket counts, piece visibility and a text snapshot of the game for comparison.
 */
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.Core.Game;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using CatchThePhantom.Core.Maps;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>One short test a job of shared/JOBS.md, through the scenes that the example builds.</summary>
    public class JobTests : HostTest
    {
        [Fact]
        public void Job01_SetUpANewGameOnTheMenu()
        {
            // Opening the new-game menu writes the settings file within ten frames, and Start is
            // absent while no players are chosen.
            Host.Press("NewGame");
            Host.Frames(10);
            Assert.True(File.Exists(DataFolder + SaveFileManager.SETTINGS_FILEPATH));
            Assert.Null(Host.FindButton("Start"));

            // Pressing an empty seat adds "Player 1", and while seat 0 is active seat 1 offers no
            // join button.
            Host.Press("Seat0/Inactive");
            var player = Game.PlayingPlayers.GetPlayer(0);
            Assert.Equal("Player 1", Find("Seat0").GetComponent<AddPlayerBehaviour>().Text.text);
            Assert.Null(Host.FindButton("Seat1/Inactive"));
            var colour = player.Color;
            Host.Press("Seat0/Active/Player");
            Assert.NotEqual(colour, player.Color);
            // Removing the only player empties the list and makes seat 1 joinable again.
            Host.Press("Seat0/Active/Remove");
            Assert.Empty(Game.PlayingPlayers.PlayersInGame);
            Assert.NotNull(Host.FindButton("Seat1/Inactive"));

            Host.Press("Seat1/Inactive");
            Host.Press("Seat4/Inactive");
            // Two seats alone do not bring up Start; it can be pressed once the phantom toggle has
            // set one phantom.
            Assert.Null(Host.FindButton("Start"));
            Host.Press("PhantomToggle");
            Assert.Equal(1, Game.PlayingPlayers.PhantomCount);
            // Few selects the Low amount and is highlighted green, while Lot stays white.
            Host.Press("Few");
            Assert.Equal(DetectiveCardsAmount.Low, Game.Settings.DetectiveCardsAmount);
            Assert.Equal(Color.green, Host.FindButton("Few").GetComponent<Image>().color);
            Assert.Equal(Color.white, Host.FindButton("Lot").GetComponent<Image>().color);

            // The file is deleted first, so finding it after Start shows that starting a game
            // writes the settings again.
            File.Delete(DataFolder + SaveFileManager.SETTINGS_FILEPATH);
            Host.Press("Start");
            Assert.Equal(1, Engine.CurrentScene);
            Assert.True(File.Exists(DataFolder + SaveFileManager.SETTINGS_FILEPATH));
        }

        [Fact]
        public void Job02_StartAGameOnTheCityMap()
        {
            // Lot deals the High amount, as the ticket counts below show.
            StartGame("Lot");

            var locations = GameObject.FindGameObjectsWithTag("Location").Select(l => l.GetComponent<LocationBehaviour>()).ToList();
            Assert.Equal(99, locations.Count);
            // Each location's label matches the index of its site.
            Assert.All(locations, l => Assert.Equal(l.Number, l.Site.Index.ToString()));
            Assert.Equal(new[] { "Phantom", "Detective", "Detective" }, Game.Actors.Select(a => a.GetType().Name));
            Assert.Equal(3, Game.Actors.Select(a => Game.GetCurrentSiteForActor(a).Index).Distinct().Count());
            // Each piece stands where its site is drawn.
            Assert.All(Game.Actors, a => Assert.Equal(PositionOf(Game.GetCurrentSiteForActor(a)), PieceOf(a).transform.position));

            var detective = Game.Actors[1];
            var phantom = Game.Actors[0];
            // The High amount gives 13, 12 and 11 of the first three tickets and no Train or Ship
            // tickets.
            Assert.Equal(new[] { 13, 12, 11, 0, 0 }, new[] { "Tram", "Bus", "Taxi", "Train", "Ship" }.Select(n => Count(detective, n)));
            Assert.Equal(new[] { 25, 25, 25, 25, 25, 1, 2 }, BoardScene.TicketNames.Select(n => Count(phantom, n)));
        }

        private static int Count(Actor actor, string ticket)
        {
            // Single throws unless exactly one card has that name.
            return Game.GetCardsForActor(actor).Single(c => c.Key.Name == ticket).Value;
        }

        [Fact]
        public void Job03_TakeATurn()
        {
            StartGame();
            var phantom = Game.CurrentActor;
            var taxi = Game.GetCardsCountForActor(phantom, CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type3).TransportType);
            var move = ReachableMove(t => t.Name == "Taxi");
            Host.Press("StartPhantomTurn");
            // Tapping a reachable site opens one ticket button for each transport on the road,
            // plus one more.
            Host.Tap(move.Site.Index);
            var tickets = Host.Buttons().Where(b => b.name.StartsWith("GUI_TicketButton")).ToList();
            var types = move.Site.ListAvailableTransportTypesToMeFromSite(Game.GetCurrentSiteForCurrentActor().Index);
            Assert.Equal(types.Count + 1, tickets.Count);
            // A ticket button shows how many of that ticket the actor holds.
            Assert.Equal(taxi.ToString(), Host.FindButton(TicketButton(move.Type)).GetComponentInChildren<Text>().text);

            Host.Press(TicketButton(move.Type));
            // Pressing the ticket spends it and records the move before the step completes.
            Assert.Equal(taxi - 1, Game.GetCardsCountForActor(phantom, move.Type));
            Assert.Equal(move.Site.Index, phantom.HistoryTrace.Single().ToIndex);
            // A second move in the same step is refused.
            Assert.Throws<CatchThePhantom.Core.TransitionNotPossibleException>(() => Game.PerformMove(move.Site, move.Type));
            WaitForStep(1);
            Assert.Equal(PositionOf(move.Site), PieceOf(phantom).transform.position);
            // After the step completes, the piece stands on the target site and the turn passes to
            // the first detective.
            Assert.Same(Game.Actors[1], Game.CurrentActor);

            // This picks a site that is not the detective's own and has no road to it.
            var far = Game.Map.AllSites.Values.First(s => s.Neighbours.All(n => n.First != Game.GetCurrentSiteForCurrentActor().Index) && s != Game.GetCurrentSiteForCurrentActor());
            Host.Tap(far.Index);
            // Tapping an unreachable site offers no ticket.
            Assert.DoesNotContain(Host.Buttons(), b => b.name.StartsWith("GUI_TicketButton"));
        }

        [Fact]
        public void Job04_SkipTheMoveAnimation()
        {
            StartGame();
            Assert.Null(Host.FindButton("Skip"));
            var move = ReachableMove();
            PlayMove(move.Site, move.Type);
            // The move has been made, but the step has not yet completed, and Skip is now shown.
            Assert.Equal(0, Game.AlreadyPlayedSteps);
            Assert.NotNull(Host.FindButton("Skip"));

            Host.FindButton("Skip").onClick.Invoke();
            // One frame after Skip, the step is counted and the piece stands on the target.
            Host.Frames(1);
            Assert.Equal(1, Game.AlreadyPlayedSteps);
            Assert.Equal(PositionOf(move.Site), PieceOf(Game.Actors[0]).transform.position);
            Host.Frames(Host.SettleFrames);
            // Once the host's settle frames have passed, the button is gone.
            Assert.Null(Host.FindButton("Skip"));
        }

        [Fact]
        public void Job05_ThePhantomsSecretTurnAndReveals()
        {
            StartGame();
            var phantom = Game.Actors[0];
            Host.Frames(10);
            // Ten frames after the board loads there is exactly one phantom overlay, and the
            // phantom's piece is hidden.
            Assert.Single(Engine.SceneObjects(), go => go.name == "GUI_PhantomOverlay(Clone)");
            Assert.False(Shown(phantom));
            Host.Press("StartPhantomTurn");
            Assert.True(Shown(phantom));

            var seen = new System.Collections.Generic.List<bool>();
            for (var step = 1; step <= 9; step++)
            {
                PlayStep();
                seen.Add(Shown(phantom));
            }
            // Across nine steps the piece is shown only after steps 7 and 8, the detectives' turns
            // following the phantom's move in round 3.
            Assert.Equal(new[] { false, false, false, false, false, false, true, true, false }, seen);
        }

        private static bool Shown(Actor actor)
        {
            // All is true for a piece with no mesh renderers; otherwise every renderer must be
            // enabled.
            return PieceOf(actor).GetComponentsInChildren<MeshRenderer>().All(r => r.enabled);
        }

        [Fact]
        public void Job06_ThePhantomsSlipPanel()
        {
            StartGame();
            var slip = Find("PhantomSlip").transform;
            Assert.Equal("1", slip.Find("Round").GetComponent<Text>().text);
            // Round 1 shows -2, the same value as RoundsUntilPhantomIsVisible at round 1.
            Assert.Equal("-2", slip.Find("TillArrival").GetComponent<Text>().text);
            Assert.Equal(Color.black, slip.Find("TillArrival").GetComponent<Text>().color);
            var cells = slip.Find("RoundsPanel/Grid");
            Assert.Equal(24, cells.childCount);
            // Of the 24 round cells, cell 2, which is round 3, is red and the last one is black.
            Assert.Equal(Color.red, cells.GetChild(2).GetComponent<Image>().color);
            Assert.Equal(Color.black, cells.GetChild(23).GetComponent<Image>().color);

            PlayStep(t => t.Name == "Taxi");
            // After the taxi move, the last-used slot and round 1's cell both show a taxi.
            Assert.Equal("Taxi", slip.Find("Previous0/Image").GetComponent<Image>().sprite.name);
            Assert.Equal("Taxi(Clone)", cells.GetChild(0).GetChild(1).name);

            Host.Drag(-200, 0, null, 0);
            // A host drag of -200 leaves the panel at x 300, and one of +200 leaves it at x 500.
            Assert.Equal(300, slip.localPosition.x);
            Host.Drag(200, 0, null, 0);
            Assert.Equal(500, slip.localPosition.x);

            var trigger = slip.GetComponent<UnityEngine.EventSystems.EventTrigger>();
            var camera = Find("CameraRig").GetComponent<CameraMovementBehaviour>();
            // Here the slip is dragged through its own event trigger. With the pointer over the
            // interface and mouse button 0 down, a 40-pixel move to the left takes it from 500 to
            // 460 and locks the camera. The lock holds until the button is released and the drag
            // ends.
            Engine.PointerOverUI = true;
            Input.FeedMouse(slip.position);
            Input.FeedButton(0, true);
            Host.Frames(1);
            trigger.Raise(UnityEngine.EventSystems.EventTriggerType.PointerDown);
            Input.FeedMouse(slip.position - new Vector3(40, 0));
            Host.Frames(1);
            trigger.Raise(UnityEngine.EventSystems.EventTriggerType.Drag);
            Host.Frames(2);
            Assert.Equal(460, slip.localPosition.x);
            Assert.True(camera.Locked);
            Input.FeedButton(0, false);
            Host.Frames(1);
            trigger.Raise(UnityEngine.EventSystems.EventTriggerType.PointerUp);
            trigger.Raise(UnityEngine.EventSystems.EventTriggerType.EndDrag);
            Host.Frames(2);
            Assert.False(camera.Locked);
        }

        [Fact]
        public void Job07_ThePlayersSeatPanels()
        {
            StartGame();
            PlayStep();
            var seat = Find("SeatPanel1").transform;
            // After one step, seat panel 1 shows its active view, seat 4 its deactivated view, and
            // seat 0 has no active view in the hierarchy.
            Assert.True(Host.Showing(seat.Find("Activated").gameObject));
            Assert.False(Host.Showing(seat.Find("Deactivated").gameObject));
            Assert.True(Host.Showing(Find("SeatPanel4").transform.Find("Deactivated").gameObject));
            Assert.False(Find("SeatPanel0").transform.Find("Activated").gameObject.activeInHierarchy);
            var info = seat.Find("Activated/Info");
            // The panel background is the current actor's colour, read from its hex string.
            Assert.Equal(ButtonIneraction.ToColor(Game.CurrentActor.Color), info.Find("PlayerBackground").GetComponent<Image>().color);
            // This game deals 12 of the first ticket; a ticket with none left is grey and a held
            // ticket is white.
            Assert.Equal("12", info.Find("Tickets/Tram/Text").GetComponent<Text>().text);
            Assert.Equal(Color.gray, info.Find("Tickets/Train").GetComponent<Image>().color);
            Assert.Equal(Color.white, info.Find("Tickets/Taxi").GetComponent<Image>().color);
            Assert.Equal(0, Game.CurrentPlayerAxisRotation);
            // The first detective's view turns 45 degrees with no axis turn, and the next
            // detective's turn sets the axis to 180.
            Assert.Equal(45, Game.CurrentPlayerRotation, 3);

            PlayStep();
            Assert.Equal(180, Game.CurrentPlayerAxisRotation, 3);
            Assert.True(Host.Showing(Find("SeatPanel4").transform.Find("Activated").gameObject));
        }

        [Fact]
        public void Job09_SaveAndContinue()
        {
            var save = DataFolder + SaveFileManager.GAME_STATE_FILEPATH;
            StartGame();
            // Nothing is saved when the game starts; the first completed step writes the file.
            Assert.False(File.Exists(save));
            PlayStep();
            Assert.True(File.Exists(save));
            var played = Describe();

            // The global state is cleared before leaving, so the position checked below comes back
            // through Continue.
            GameState.Instance = null;
            Host.Key("escape");
            Host.Press("ToMenu");
            Assert.Equal(2, Game.PlayingPlayers.PlayersInGame.Count);
            Assert.Null(Host.Press("Continue"));
            Assert.Equal(1, Engine.CurrentScene);
            // Continuing restores the same round, turn, sites, tickets, moves and piece positions.
            Assert.Equal(played, Describe());

            Host.Key("escape");
            Host.Press("ToMenu");
            StartGame();
            Assert.Null(Engine.LastException);
            // A new game starts with no error, no played steps and empty histories.
            Assert.Equal(0, Game.AlreadyPlayedSteps);
            Assert.All(Game.Actors, a => Assert.Empty(a.HistoryTrace));
            // The save file still loads, with a site for every actor.
            var saved = SaveFileManager.LoadGameState();
            Assert.All(saved.Actors, a => Assert.NotNull(saved.GetCurrentSiteForActor(a)));

            GameState.Instance = null;
            Host.Key("escape");
            Host.Press("ToMenu");
            StartGame();
            // Starting a third time from the menu leaves no save file.
            Assert.False(File.Exists(save));

            // A file holding a type that is not the game's is not read back.
            SaveLoadFile.SaveFile(SaveFileManager.GAME_STATE_FILEPATH, new StringBuilder("save"));
            Assert.Null(SaveLoadFile.LoadFile<StringBuilder>(SaveFileManager.GAME_STATE_FILEPATH));
        }

        /// <summary>Round, turn, and each actor's site, tickets and moves, with where its piece stands.</summary>
        private static string Describe()
        {
            // Piece positions are part of the snapshot, so a restored game must also put its
            // pieces back on the board.
            return string.Format("round {0} step {1} turn {2}; ", Game.CurrentRoundHumanReadable, Game.AlreadyPlayedSteps, Game.CurrentActor.Name)
                + string.Join("; ", Game.Actors.Select(a => string.Format("{0} at {1} ({2}) tickets {3} moves {4}", a.Name, Game.GetCurrentSiteForActor(a).Index,
                    PieceOf(a).transform.position, string.Join(",", Game.GetCardsForActor(a).Values), string.Join(",", a.HistoryTrace.Select(m => m.ToIndex + " " + m.UsedCard.Name)))));
        }
    }
}
