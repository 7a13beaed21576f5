using System.IO;
using System.Linq;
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
            Host.Press("NewGame");
            Host.Frames(10);
            Assert.True(File.Exists(DataFolder + SaveFileManager.SETTINGS_FILEPATH));
            Assert.Null(Host.FindButton("Start"));

            Host.Press("Seat0/Inactive");
            var player = Game.PlayingPlayers.GetPlayer(0);
            Assert.Equal("Player 1", Find("Seat0").GetComponent<AddPlayerBehaviour>().Text.text);
            Assert.Null(Host.FindButton("Seat1/Inactive"));
            var colour = player.Color;
            Host.Press("Seat0/Active/Player");
            Assert.NotEqual(colour, player.Color);
            Host.Press("Seat0/Active/Remove");
            Assert.Empty(Game.PlayingPlayers.PlayersInGame);
            Assert.NotNull(Host.FindButton("Seat1/Inactive"));

            Host.Press("Seat1/Inactive");
            Host.Press("Seat4/Inactive");
            Assert.Null(Host.FindButton("Start"));
            Host.Press("PhantomToggle");
            Assert.Equal(1, Game.PlayingPlayers.PhantomCount);
            Host.Press("Few");
            Assert.Equal(DetectiveCardsAmount.Low, Game.Settings.DetectiveCardsAmount);
            Assert.Equal(Color.green, Host.FindButton("Few").GetComponent<Image>().color);
            Assert.Equal(Color.white, Host.FindButton("Lot").GetComponent<Image>().color);

            File.Delete(DataFolder + SaveFileManager.SETTINGS_FILEPATH);
            Host.Press("Start");
            Assert.Equal(1, Engine.CurrentScene);
            Assert.True(File.Exists(DataFolder + SaveFileManager.SETTINGS_FILEPATH));
        }

        [Fact]
        public void Job02_StartAGameOnTheCityMap()
        {
            StartGame("Lot");

            var locations = GameObject.FindGameObjectsWithTag("Location").Select(l => l.GetComponent<LocationBehaviour>()).ToList();
            Assert.Equal(99, locations.Count);
            Assert.All(locations, l => Assert.Equal(l.Number, l.Site.Index.ToString()));
            Assert.Equal(new[] { "Phantom", "Detective", "Detective" }, Game.Actors.Select(a => a.GetType().Name));
            Assert.Equal(3, Game.Actors.Select(a => Game.GetCurrentSiteForActor(a).Index).Distinct().Count());
            Assert.All(Game.Actors, a => Assert.Equal(PositionOf(Game.GetCurrentSiteForActor(a)), PieceOf(a).transform.position));

            var detective = Game.Actors[1];
            var phantom = Game.Actors[0];
            Assert.Equal(new[] { 13, 12, 11, 0, 0 }, new[] { "Tram", "Bus", "Taxi", "Train", "Ship" }.Select(n => Count(detective, n)));
            Assert.Equal(new[] { 25, 25, 25, 25, 25, 1, 2 }, BoardScene.TicketNames.Select(n => Count(phantom, n)));
        }

        private static int Count(Actor actor, string ticket)
        {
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
            Host.Tap(move.Site.Index);
            var tickets = Host.Buttons().Where(b => b.name.StartsWith("GUI_TicketButton")).ToList();
            var types = move.Site.ListAvailableTransportTypesToMeFromSite(Game.GetCurrentSiteForCurrentActor().Index);
            Assert.Equal(types.Count + 1, tickets.Count);
            Assert.Equal(taxi.ToString(), Host.FindButton(TicketButton(move.Type)).GetComponentInChildren<Text>().text);

            Host.Press(TicketButton(move.Type));
            Assert.Equal(taxi - 1, Game.GetCardsCountForActor(phantom, move.Type));
            Assert.Equal(move.Site.Index, phantom.HistoryTrace.Single().ToIndex);
            Assert.Throws<CatchThePhantom.Core.TransitionNotPossibleException>(() => Game.PerformMove(move.Site, move.Type));
            WaitForStep(1);
            Assert.Equal(PositionOf(move.Site), PieceOf(phantom).transform.position);
            Assert.Same(Game.Actors[1], Game.CurrentActor);

            var far = Game.Map.AllSites.Values.First(s => s.Neighbours.All(n => n.First != Game.GetCurrentSiteForCurrentActor().Index) && s != Game.GetCurrentSiteForCurrentActor());
            Host.Tap(far.Index);
            Assert.DoesNotContain(Host.Buttons(), b => b.name.StartsWith("GUI_TicketButton"));
        }

        [Fact]
        public void Job04_SkipTheMoveAnimation()
        {
            StartGame();
            Assert.Null(Host.FindButton("Skip"));
            var move = ReachableMove();
            PlayMove(move.Site, move.Type);
            Assert.Equal(0, Game.AlreadyPlayedSteps);
            Assert.NotNull(Host.FindButton("Skip"));

            Host.Press("Skip");
            Assert.Equal(1, Game.AlreadyPlayedSteps);
            Assert.Equal(PositionOf(move.Site), PieceOf(Game.Actors[0]).transform.position);
            Assert.Null(Host.FindButton("Skip"));
        }

        [Fact]
        public void Job05_ThePhantomsSecretTurnAndReveals()
        {
            StartGame();
            var phantom = Game.Actors[0];
            Host.Frames(10);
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
            Assert.Equal(new[] { false, false, false, false, false, false, true, true, false }, seen);
        }

        private static bool Shown(Actor actor)
        {
            return PieceOf(actor).GetComponentsInChildren<MeshRenderer>().All(r => r.enabled);
        }
    }
}
