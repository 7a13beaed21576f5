/*
 * Drives scene scripts through the host by feeding mouse input, presses and frames, then checks
 * four branches: how a swipe's direction is chosen, the default game a board builds when nothing
 * was set up, a raycast mask that drops itself when its texture cannot be read, and the camera
 * rig's flight to the piece whose turn it is.
 */
using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Actors;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Branches of the scene scripts that the jobs rest on.</summary>
    public class BranchTests : HostTest
    {
        /// <summary>
        /// The frame loop finds the private Update by name, and Update hands each frame to
        /// CallInUpdate. The four overrides record which swipe the base reported.
        /// </summary>
        private class Swipes : SwipeScript
        {
            public readonly List<string> Seen = new List<string>();

            public override void SwipeLeft() { Seen.Add("left"); }
            public override void SwipeRight() { Seen.Add("right"); }
            public override void SwipeUp() { Seen.Add("up"); }
            public override void SwipeDown() { Seen.Add("down"); }

            private void Update()
            {
                CallInUpdate();
            }
        }

        [Fact]
        public void ASwipeGoesAlongItsLongerAxisAndAShortOneIsNone()
        {
            var swipes = new GameObject("Swipes").AddComponent<Swipes>();
            // Traced: -120,30 and 90,-60 are longer along x, giving left then right; 10,80 and
            // 0,-200 are longer along y, giving up then down; 30,30, the shortest, adds nothing,
            // so four entries are expected.
            foreach (var move in new[] { new Vector2(-120, 30), new Vector2(90, -60), new Vector2(10, 80), new Vector2(0, -200), new Vector2(30, 30) })
            {
                Input.FeedMouse(new Vector2(400, 400));
                Input.FeedButton(0, true);
                // Press and release each get their own frame: the press at 400,400 and the release
                // at the moved point.
                Host.Frames(1);
                Input.FeedMouse(new Vector2(400, 400) + move);
                Input.FeedButton(0, false);
                Host.Frames(1);
            }
            Assert.Equal(new[] { "left", "right", "up", "down" }, swipes.Seen);
        }

        [Fact]
        public void WithNothingSetUpTheBoardStartsTheDefaultGame()
        {
            Engine.LoadScene(1);
            Host.Frames(3);
            Assert.Equal(new[] { "Fantom 0", "Player 1", "Player 2" }, Game.Actors.Select(a => a.Name));
            Assert.Equal(new[] { "#FF0000", "#00FF00" }, Game.Actors.Skip(1).Select(a => a.Color));
            Assert.Same(Game.Actors[1], Find("SeatPanel1").GetComponent<PlayerExpandedMenuHandler>().Actor);
            Assert.Same(Game.Actors[2], Find("SeatPanel4").GetComponent<PlayerExpandedMenuHandler>().Actor);
        }

        [Fact]
        public void AMaskWithAnUnreadableTextureLogsAndRemovesItself()
        {
            Host.Press("NewGame");
            Host.Frames(10);
            var toggle = Host.FindButton("PhantomToggle");
            // Apply with makeNoLongerReadable set to true leaves the sprite's texture unreadable,
            // which is the branch under test.
            toggle.GetComponent<Image>().sprite.texture.Apply(false, true);
            Assert.Equal("the press passed through PhantomToggle", Host.Press("PhantomToggle"));
            Assert.Null(toggle.GetComponent<RaycastMask>());
            Assert.Null(Host.Press("PhantomToggle", -79, -19));
            Assert.Equal(1, Game.PlayingPlayers.PhantomCount);
        }

        [Fact]
        public void TheCameraFliesLevelToThePieceOnTurnFromASideSeat()
        {
            StartGame();
            PlayStep();
            PlayStep();
            Assert.Equal(180, Game.CurrentPlayerAxisRotation, 3);
            var rig = Find("CameraRig").transform;
            var heights = new List<float>();
            for (var i = 0; i < 60; i++)
            {
                Host.Frames(1);
                heights.Add(rig.position.y);
            }
            // The height is read after each of 60 frames, and every reading must stay at 0 to
            // three decimals, so the flight is level all the way.
            Assert.All(heights, h => Assert.Equal(0, h, 3));
            Assert.True(Vector3.Distance(rig.position, PieceOf(Game.CurrentActor).transform.position) < 1);
        }
    }
}
