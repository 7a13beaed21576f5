using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CatchThePhantom.Core;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using CatchThePhantom.Core.Maps;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A game state whose positions and steps a test can set.</summary>
    [Serializable]
    public class ScriptedState : GameState
    {
        public void Place(Actor actor, Site site)
        {
            _currentPositions[actor] = site;
        }

        public void Jump(int steps)
        {
            AlreadyPlayedSteps = steps;
        }
    }

    /// <summary>
    /// Each test starts the example's host on the menu, with saves in a fresh temporary folder.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly Host Host;

        protected HostTest()
        {
            Directory.CreateDirectory(DataFolder);
            SaveLoadFile.PersistanceDataPath = DataFolder;
            GameState.Instance = NewState();
            // Start sites are drawn at random; a fixed seed keeps every detective off site 29,
            // which only train and ship roads leave.
            typeof(Utils).GetField("_random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(7));
            Host = new Host();
        }

        public void Dispose()
        {
            Directory.Delete(DataFolder, true);
        }

        protected static GameState Game
        {
            get { return GameState.Instance; }
        }

        /// <summary>The game state that the scenes will use.</summary>
        protected virtual GameState NewState()
        {
            return null;
        }

        /// <summary>From the menu: detectives at seats 1 and 4, the phantom, then Start.</summary>
        protected void StartGame(params string[] choices)
        {
            Host.Press("NewGame");
            Host.Frames(10);
            foreach (var key in new[] { "Seat1/Inactive", "Seat4/Inactive", "PhantomToggle" }.Concat(choices).Concat(new[] { "Start" }))
            {
                Assert.Null(Host.Press(key));
            }
        }

        /// <summary>A site next to the actor on turn that it may move to, with a ticket it holds.</summary>
        protected static (Site Site, TransportType Type) ReachableMove(Func<TransportType, bool> wanted = null)
        {
            foreach (var road in Game.GetCurrentSiteForCurrentActor().Neighbours)
            {
                var target = Game.GetSite(road.First);
                var type = road.Second.TransportTypes.FirstOrDefault(t => Game.GetCardsCountForActor(Game.CurrentActor, t) > 0 && (wanted == null || wanted(t)));
                if (target != null && type != null && Game.IsMovePossible(target))
                {
                    return (target, type);
                }
            }
            return (null, null);
        }

        /// <summary>The move as a player makes it: the phantom opens its turn, then a tap and a ticket.</summary>
        protected void PlayMove(Site site, TransportType type)
        {
            if (Game.CurrentActor is Phantom && Host.FindButton("StartPhantomTurn") != null)
            {
                Host.Press("StartPhantomTurn");
            }
            Assert.Null(Host.Tap(site.Index));
            Assert.Null(Host.Press(TicketButton(type)));
        }

        /// <summary>Plays a move of the actor on turn and waits until its piece has arrived.</summary>
        protected void PlayStep(Func<TransportType, bool> wanted = null)
        {
            var step = Game.AlreadyPlayedSteps;
            var move = ReachableMove(wanted);
            PlayMove(move.Site, move.Type);
            WaitForStep(step + 1);
        }

        protected void WaitForStep(int step)
        {
            for (var i = 0; i < 100 && Game.AlreadyPlayedSteps < step; i++)
            {
                Host.Frames(1);
            }
            Assert.Equal(step, Game.AlreadyPlayedSteps);
            Host.Frames(Host.SettleFrames);
        }

        /// <summary>The number of the ticket button that shows the transport's colour.</summary>
        protected string TicketButton(TransportType type)
        {
            Color color;
            ColorUtility.TryParseHtmlString(type.Color, out color);
            var buttons = Host.Buttons();
            var index = buttons.FindIndex(b => b.name.StartsWith("GUI_TicketButton") && b.GetComponent<Image>().color.ToString() == color.ToString());
            return (index + 1).ToString();
        }

        /// <summary>Whether an object of that name is showing.</summary>
        protected static bool Showing(string name)
        {
            return Engine.SceneObjects().Any(go => go.name == name && Host.Showing(go));
        }

        protected static GameObject Find(string name)
        {
            return Engine.SceneObjects().First(go => go.name == name);
        }

        protected static PlayerGameObject PieceOf(Actor actor)
        {
            return GameManager.Instance.GetPlayerGameObjectForActor(actor);
        }

        protected static Vector3 PositionOf(Site site)
        {
            return BoardScene.LocationPosition(site.Index);
        }
    }
}
