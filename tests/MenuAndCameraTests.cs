/*
 * Checks the menu overlays, the ways of leaving the game and the board camera, all driven through
 * the host. The host presses buttons by name and sends the escape key, idle frames, taps, drags,
 * scrolls and touches. The assertions look at overlays, the loaded scene, the host's quit flag and
 * camera transforms.
 */
using System.IO;
using System.Linq;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuAndCameraTests : HostTest
    {
        [Fact]
        public void Job10_MenusAndLeaving()
        {
            Host.Press("Rules");
            var rules = Find("RulesOverlay(Clone)");
            Assert.StartsWith("Catch the phantom - rules", rules.GetComponent<RulesBehavior>().Rules.text);
            // The rules open scrolled to the top, since 1 is the top for
            // verticalNormalizedPosition.
            Assert.Equal(1f, rules.GetComponent<RulesBehavior>().ScrollRect.verticalNormalizedPosition);
            Host.Press("CloseRules");
            Assert.False(Showing("RulesOverlay(Clone)"));

            StartGame();
            Host.Key("escape");
            // On the board, escape opens the quit overlay and a second escape closes it.
            Assert.True(Showing("QuitOverlay(Clone)"));
            Host.Key("escape");
            Assert.False(Showing("QuitOverlay(Clone)"));
            Host.Press("Menu");
            // The board's Menu button shows its own rules overlay with the same text.
            Assert.True(Showing("RulesOverlay"));
            Assert.StartsWith("Catch the phantom - rules", Find("RulesText").GetComponent<Text>().text);

            Host.Press("Quit");
            Host.Press("Restart");
            // Restart reloads the board and closes the quit overlay, ToMenu returns to scene 0,
            // and escape there quits.
            Assert.Equal(1, Engine.CurrentScene);
            Assert.False(Showing("QuitOverlay(Clone)"));
            Host.Press("Quit");
            Host.Press("ToMenu");
            Assert.Equal(0, Engine.CurrentScene);
            Host.Key("escape");
            Assert.True(Host.Quit);
        }

        [Fact]
        public void LeavingTheBoardQuitsAndTheMenusQuitAndCreditsButtonsWork()
        {
            Host.Press("Credits");
            Assert.True(Showing("CreditsOverlay"));
            Host.Press("CloseCredits");
            Assert.False(Showing("CreditsOverlay"));
            StartGame();
            Host.Press("Quit");
            Host.Press("QuitGame");
            Assert.True(Host.Quit);
        }

        [Fact]
        public void TheToolTipOpensAfterIdleTimeAndAClickClosesIt()
        {
            StartGame();
            Assert.False(Showing("ToolTipOverlay"));
            // After 260 idle frames the tooltip opens, and a double click closes it within 20
            // frames.
            Host.Frames(260);
            Assert.True(Showing("ToolTipOverlay"));
            Host.DoubleClick();
            Host.Frames(20);
            Assert.False(Showing("ToolTipOverlay"));
        }

        [Fact]
        public void TheLoadingIndicatorTurnsWhileTheSavedGameLoads()
        {
            StartGame();
            PlayStep();
            Host.Key("escape");
            Host.Press("ToMenu");
            var icon = Find("Icon").transform;
            // Continue loads the board over two frames; in between, the menu is still loaded and
            // the loading icon has turned.
            Host.FindButton("Continue").onClick.Invoke();
            Host.Frames(1);
            Assert.Equal(0, Engine.CurrentScene);
            Assert.NotEqual(0, icon.localEulerAngles.z);
            Host.Frames(1);
            Assert.Equal(1, Engine.CurrentScene);
        }

        [Fact]
        public void ItemClickedLogsAClickOnItsObject()
        {
            StartGame();
            var log = new StringWriter();
            var error = System.Console.Error;
            // Standard error is redirected to catch the click log, and the finally block restores
            // it even if an assertion fails.
            System.Console.SetError(log);
            try
            {
                Host.Tap(2);
                Assert.DoesNotContain("Item clicked", log.ToString());
                Host.Tap(1);
            }
            finally
            {
                System.Console.SetError(error);
            }
            Assert.Contains("Item clicked", log.ToString());
        }

        [Fact]
        public void Job11_Camera()
        {
            StartGame();
            Host.Press("StartPhantomTurn");
            // The phantom's turn is shown through the secondary camera and the next turn through
            // the main one.
            Assert.Equal("Secondary Camera", Camera.main.name);
            PlayStep();
            Assert.Equal("Main Camera", Camera.main.name);
            var rig = Find("CameraRig").transform;
            var piece = PieceOf(Game.CurrentActor).transform;
            Host.Frames(40);
            // After 40 frames the rig has moved to within one unit of the current piece.
            Assert.True(Vector3.Distance(rig.position, piece.position) < 1);

            Host.Drag(100, 0, null, 0);
            // A 100-pixel drag pans the rig more than 50 units away from the piece along z.
            Assert.True(rig.position.z < piece.position.z - 50);
            Host.Drag(100000, 0, null, 0);
            // An oversized drag is clamped so the rig stays within 2000 units of its parent's
            // origin, since 2000 squared is 4000 × 1000; the extra 1 allows for rounding.
            Assert.True(rig.localPosition.x * rig.localPosition.x + rig.localPosition.z * rig.localPosition.z <= 4000f * 1000 + 1);
            Host.DoubleClick();
            Host.Frames(40);
            Assert.True(Vector3.Distance(rig.position, piece.position) < 1);

            Host.Drag(0, 500, null, 1);
            // This drag tilts the rig, stopping at 350 degrees, that is -10, one way and at 30 the
            // other.
            Assert.Equal(350, rig.eulerAngles.z, 1);
            Host.Drag(0, -500, null, 1);
            Assert.Equal(30, rig.eulerAngles.z, 1);

            var camera = Camera.main.transform;
            for (var i = 0; i < 6; i++)
            {
                Host.Scroll(1);
                // Zooming in or out keeps the camera height between 30 and 300.
                Assert.InRange(camera.position.y, 30, 149);
            }
            for (var i = 0; i < 12; i++)
            {
                Host.Scroll(-1);
                Assert.InRange(camera.position.y, 31, 300);
            }
            var height = camera.position.y;
            // Spreading two fingers from 100 to 140 pixels apart lowers the camera by more than
            // 10.
            Host.Touch(new Vector2(100, 100), new Vector2(200, 100));
            Host.Touch(new Vector2(80, 100), new Vector2(220, 100));
            Host.Touch();
            Assert.True(camera.position.y < height - 10);

            var overview = Find("OverviewCamera").transform;
            Host.Touch(new Vector2(100, 100));
            Host.Touch(new Vector2(150, 100));
            Host.Touch();
            // A one-finger drag of 50 pixels to the right leaves the overview camera at x 640 -
            // 50.
            Assert.Equal(640 - 50, overview.position.x, 1);
            // Lifting the first of two fingers does not pan by the gap to the second.
            Host.Touch(new Vector2(100, 100));
            Host.Touch(new Vector2(100, 100), new Vector2(300, 100));
            Host.Touch(new Vector2(300, 100));
            Host.Touch();
            Assert.Equal(640 - 50, overview.position.x, 1);
        }
    }
}
