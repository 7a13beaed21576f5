/*
 * Three xunit tests drive the example host from the menu, each with HostTest's fresh save folder
 * and seeded random state. The first checks the connecting rings on a road and a crossroad, then
 * counts root tile clones around demo patch generation. The second checks menu and seat texts. The
 * third checks UI scaling, hover colours, the phantom toggle's hit area and the quit overlay's
 * grow-in and removal on Escape.
 */
using System.Linq;
using CatchThePhantom.Core.Maps;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SceneryTests : HostTest
    {
        [Fact]
        public void Job13_MapDecoration()
        {
            StartGame();
            var road = Find("Road_1_2").transform;
            // Rings are taken in child order, so the expected colours and active flags below line
            // up with that order; the third ring is inactive.
            var rings = Enumerable.Range(0, road.childCount).Select(road.GetChild).Where(c => c.name.StartsWith("Connecting ring")).ToList();
            Assert.Equal(3, rings.Count);
            Assert.Equal(new[] { true, true, false }, rings.Select(r => r.gameObject.activeSelf));
            Assert.Equal("#06BA15", rings[0].GetChild(0).GetComponent<MeshRenderer>().material.name);
            Assert.Same(Example.SceneKit.Cylinder, rings[0].GetChild(0).GetComponent<MeshFilter>().mesh);
            Assert.Equal(road.Find("Point0").position, rings[0].position);
            Assert.Equal(27.5, rings[0].localScale.y, 3);
            // The ring's local up axis is its length axis (scaled to 27.5), so rotating up gives
            // the direction the ring lies along, here world x.
            var along = rings[0].rotation * Vector3.up;
            Assert.Equal(1, along.x, 3);

            var cross = Find("Crossroad_12").transform;
            var marks = Enumerable.Range(0, cross.childCount).Select(cross.GetChild).Where(c => c.name.StartsWith("Connecting ring")).ToList();
            Assert.Equal(4, marks.Count);
            Assert.Equal(new[] { "#EB281A", "#F2F222", "#F2F222", "#06BA15" }, marks.Select(m => m.GetChild(0).GetComponent<MeshRenderer>().material.name));
            var main = cross.Find("MainPoint").position;
            // Every ring's up axis must point from the ring toward MainPoint, within 0.001 as unit
            // vectors.
            Assert.All(marks, m => Assert.True(Vector3.Distance((main - m.position).normalized, m.rotation * Vector3.up) < 0.001f));

            // Root clones with a mesh renderer are counted before generation so that only the new
            // tiles count toward the expected 11.
            var tiles = Engine.SceneObjects().Count(go => go.name.EndsWith("(Clone)") && go.GetComponent<MeshRenderer>() != null && go.transform.parent == null);
            new MapGenerator().GenerateDemoPatches();
            var placed = Engine.SceneObjects().Where(go => go.name.EndsWith("(Clone)") && go.transform.parent == null && go.GetComponent<MeshRenderer>() != null).ToList();
            Assert.Equal(11, placed.Count - tiles);
            Assert.Contains(placed, t => t.name == "turn_corner(Clone)" && t.transform.position == new Vector3(2 * MapGenerator.TILE_SIZE, 0, 0));
        }

        [Fact]
        public void Job14_LocalisedTexts()
        {
            Assert.Equal("Catch the phantom", Find("Title").GetComponent<Text>().text);
            Assert.Equal("New game", Host.FindButton("NewGame").GetComponentInChildren<Text>().text);
            Host.Press("NewGame");
            Host.Frames(10);
            Host.Press("Seat2/Inactive");
            Assert.Equal("Player 1", Find("Seat2").GetComponent<AddPlayerBehaviour>().Text.text);
        }

        [Fact]
        public void Job15_UiHelpers()
        {
            // The frame scales to 160/250 = 0.64 and the background to 1280/1256 ≈ 1.019, checked
            // to three places.
            Assert.Equal(160f / 250, Find("Frame").transform.localScale.x, 3);
            Assert.Equal(1280f / 1256, Find("Background").transform.localScale.x, 3);

            var label = Host.FindButton("NewGame").GetComponentInChildren<Text>();
            Host.Hover("NewGame");
            Assert.Equal(ButtonIneraction.ToColor("E4D948FF"), label.color);
            Host.Hover(null);
            Assert.Equal(Color.white, label.color);

            Host.Press("NewGame");
            Host.Frames(10);
            // A press at offset (-79, -19) misses the toggle and leaves the phantom count at 0; a
            // centred press then sets it to 1.
            Assert.Equal("the press passed through PhantomToggle", Host.Press("PhantomToggle", -79, -19));
            Assert.Equal(0, Game.PlayingPlayers.PhantomCount);
            Assert.Null(Host.Press("PhantomToggle"));
            Assert.Equal(1, Game.PlayingPlayers.PhantomCount);

            Host.Press("Seat1/Inactive");
            Host.Press("Seat4/Inactive");
            Host.Press("Start");
            Input.FeedKey(KeyCode.Escape);
            Host.Frames(2);
            var overlay = Find("QuitOverlay(Clone)").transform;
            // Two frames after Escape the overlay is still growing, so its scale lies between 0.01
            // and 0.5; ten frames later it is full size.
            Assert.InRange(overlay.localScale.x, 0.01f, 0.5f);
            Host.Frames(10);
            Assert.Equal(Vector3.one, overlay.localScale);
            Host.Key("escape");
            Assert.DoesNotContain(Engine.SceneObjects(), go => go.name == "QuitOverlay(Clone)");
        }
    }
}
