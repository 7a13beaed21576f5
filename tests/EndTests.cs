/*
 * Runs end-of-game, day-and-night, scenery and slip-panel checks against a ScriptedState, so a
 * test can place actors on sites and jump the step count instead of playing every turn. Each test
 * starts a game and sets the state it needs. It then advances frames or plays steps and checks
 * which overlays and objects show.
 */
using System.IO;
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The jobs that need a game state whose positions and steps a test sets.</summary>
    public class EndTests : HostTest
    {
        protected override GameState NewState()
        {
            return new ScriptedState();
        }

        /// <summary>
        /// The cast holds only while GameState.Instance is the ScriptedState that NewState made;
        /// any other instance makes it throw InvalidCastException.
        /// </summary>
        private static ScriptedState State
        {
            get { return (ScriptedState)GameState.Instance; }
        }

        [Fact]
        public void Job08_EndOfTheGame_ADetectiveOnThePhantomsSiteWins()
        {
            StartGame();
            PlayStep();
            var move = ReachableMove();
            // The phantom, Actors[0], is moved onto the site the detective's move reaches, so
            // playing that move lands on it.
            State.Place(Game.Actors[0], move.Site);
            PlayMove(move.Site, move.Type);
            WaitForStep(2);
            Assert.True(Showing("PhantomLostOverlay(Clone)"));

            Host.Key("escape");
            Assert.DoesNotContain(Engine.SceneObjects(), go => go.name == "QuitOverlay(Clone)");
        }

        [Fact]
        public void Job08_EndOfTheGame_ThePhantomWinsAtTheEndOfTheLastRound()
        {
            StartGame();
            Host.Press("StartPhantomTurn");
            // Jumps to 71, one less than 24 * 3, so the PlayStep below is the step that must bring
            // up PhantomWonOverlay.
            State.Jump(24 * 3 - 1);
            Host.Frames(Example.Host.SettleFrames);
            Assert.False(Showing("PhantomWonOverlay(Clone)"));
            PlayStep();
            Assert.True(Showing("PhantomWonOverlay(Clone)"));
            Assert.False(Showing("PhantomLostOverlay(Clone)"));
        }

        [Fact]
        public void Job12_DayNightAndScenery()
        {
            StartGame();
            var light = GameObject.Find("DayNight").transform;
            var control = light.GetComponent<LightControl>();
            Assert.Equal(90, light.eulerAngles.x, 1);
            Assert.False(light.Find("Stars").gameObject.activeSelf);
            Assert.Equal(1, control.PrimaryLight.shadowStrength, 2);

            // Jump(18) gives TimeOfDay 18, and the 200 frames let the light turn down to 0 and the
            // stars come on.
            State.Jump(3 * 6);
            Assert.Equal(18, Game.TimeOfDay);
            Host.Frames(200);
            Assert.Equal(0, light.eulerAngles.x, 1);
            Assert.True(light.Find("Stars").gameObject.activeSelf);
            Assert.Equal(0, control.PrimaryLight.shadowStrength);

            var beacon = GameObject.Find("Beacon").transform;
            var car = GameObject.Find("Car").transform;
            var angle = beacon.eulerAngles.y;
            var start = car.position;
            Host.Frames(10);
            Assert.NotEqual(angle, beacon.eulerAngles.y);
            Assert.True(car.position.z < start.z);
            // After 80 more frames the car's z must be back within 10 of its start, having first
            // moved toward smaller z.
            Host.Frames(80);
            Assert.True(car.position.z > start.z - 10);
        }

        [Fact]
        public void APhantomsShipMoveShowsInTheSlipPanel()
        {
            StartGame();
            State.Place(Game.Actors[0], Game.GetSite(30));
            // From site 30, the one transport named Ship to site 29 is picked; Single throws if
            // there is not exactly one.
            PlayMove(Game.GetSite(29), Game.Map.GetSite(29).ListAvailableTransportTypesToMeFromSite(30).Single(t => t.Name == "Ship"));
            WaitForStep(1);
            var slip = GameObject.Find("PhantomSlip").transform;
            Assert.Equal("Boat", slip.Find("Previous0/Image").GetComponent<Image>().sprite.name);
            Assert.Equal(Color.blue, slip.Find("Previous0").GetComponent<Image>().color);
            Assert.Equal("Ship(Clone)", slip.Find("RoundsPanel/Grid").GetChild(0).GetChild(1).name);
        }
    }
}
