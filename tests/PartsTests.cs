/*
 * Checks the rules of the map, cards, player list, save files and helpers directly, without a game
 * or a scene. Sites and roads come from a DefaultMapStructure built for each test, and cards come
 * from the shared factory. The save test points SaveLoadFile at a temporary folder and deletes
 * that folder afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Core.Game;
using CatchThePhantom.Core;
using CatchThePhantom.Core.Game;
using CatchThePhantom.Core.Maps;
using CatchThePhantom.Core.Maps.MapStructures;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules of the map, the cards, the players, saving and the helpers.</summary>
    public class PartsTests
    {
        private readonly DefaultMapStructure _map = new DefaultMapStructure();

        private Site Site(int index)
        {
            // Single throws if no site, or more than one, has that index.
            return _map.AllSites.Single(s => s.Index == index);
        }

        [Fact]
        public void APairNamedFromBothEndsSharesOneRoadWithEveryType()
        {
            // Neighbours are pairs of the other end's index and the road, and site 9 has exactly
            // one pair toward 10.
            var roads = Site(9).Neighbours.Where(n => n.First == 10).ToList();
            Assert.Single(roads);
            Assert.Equal(new[] { "Taxi", "Bus" }, roads[0].Second.TransportTypes.Select(t => t.Name));
            // Both ends hold the same road object, so its types are defined once.
            Assert.Same(roads[0].Second, Site(10).Neighbours.Single(n => n.First == 9).Second);
            Assert.Equal(10, roads[0].Second.GetOtherEnd(9));
            // IsAttaching is true for an end of the road (10) and false for a site it does not
            // touch (11).
            Assert.True(roads[0].Second.IsAttaching(10));
            Assert.False(roads[0].Second.IsAttaching(11));

            Assert.Equal(99, _map.AllSites.Count);
            Assert.Contains(Site(96).Neighbours, n => n.First == 139);
            Assert.Equal(new[] { "Bus", "Taxi", "Train", "Tram" }, Site(6).TransportTypes.Select(t => t.Name).OrderBy(n => n));
            // The flags combine one bit for each of the site's four types: 1|2|4|8 = 15.
            Assert.Equal(1 | 2 | 4 | 8, Site(6).TransportTypesFlags);
            Assert.Equal(new[] { "Taxi", "Bus" }, Site(10).ListAvailableTransportTypesToMeFromSite(9).Select(t => t.Name));
            // Sites 1 and 10 share no road, so no type is offered.
            Assert.Empty(Site(10).ListAvailableTransportTypesToMeFromSite(1));
        }

        [Fact]
        public void SitesAreEqualByIndexAndRoadsByOrderedEndsAndTypeList()
        {
            // Sites compare by Index alone, so their neighbours do not matter.
            Assert.Equal(new Site { Index = 4 }, new Site { Index = 4, Neighbours = Site(4).Neighbours });
            Assert.NotEqual(new Site { Index = 4 }, new Site { Index = 5 });
            var types = Site(1).TransportTypes;
            Assert.Equal(new Road { Site1Indx = 1, Site2Indx = 2, TransportTypes = types }, new Road { Site1Indx = 1, Site2Indx = 2, TransportTypes = types });
            // Roads compare their ends in order, so 1–2 and 2–1 are not equal.
            Assert.NotEqual(new Road { Site1Indx = 1, Site2Indx = 2, TransportTypes = types }, new Road { Site1Indx = 2, Site2Indx = 1, TransportTypes = types });
        }

        [Fact]
        public void CardsAreEqualByKindAndMeaningAndTheFactoryGivesOneTicketAType()
        {
            CardsFactory.Instance.InitTransportTypes(_map.AllTransportTypes);
            var bus = CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type2);
            Assert.Equal("Bus", bus.Name);
            Assert.Equal("Bus.png", bus.Icon);
            // A meaning that no type was registered for, and a null type, both give null.
            Assert.Null(CardsFactory.Instance.GetTransportTicket((TransportMeaningEnum)0x40));
            Assert.Null(CardsFactory.Instance.GetTransportTicket((TransportType)null));

            var copy = new TransportTicket { TransportType = new TransportType { Name = "Autobus", TransportMeaning = TransportMeaningEnum.Type2 } };
            // Tickets compare by kind and meaning, so a Type2 ticket named differently equals Bus
            // and has the same hash.
            Assert.Equal(bus, copy);
            Assert.Equal(bus.GetHashCode(), copy.GetHashCode());
            // A special card and a transport ticket are not equal.
            Assert.NotEqual<Card>(new SpecialCard { Type = SpecialCardMeaning.Incognito }, new TransportTicket { TransportType = new TransportType { TransportMeaning = TransportMeaningEnum.Type1 } });
            Assert.Equal(bus.TransportType, copy.TransportType);
            // Transport types likewise ignore the name, and types with different meanings differ.
            Assert.NotEqual(bus.TransportType, CardsFactory.Instance.GetTransportTicket(TransportMeaningEnum.Type3).TransportType);
        }

        [Fact]
        public void PlayersTakeFreeColoursCycleThemAndGiveThemBack()
        {
            var players = new PlayingPlayers();
            // AddPlayer takes a seat position and gives the player an index and a free colour.
            var first = players.AddPlayer(3);
            var second = players.AddPlayer(5);
            Assert.Equal(new[] { 1, 2 }, new[] { first.Index, second.Index });
            Assert.Equal(new[] { "#EA0000FF", "#3800EAFF" }, new[] { first.Color, second.Color });
            // SwapColor by seat gives that seat's player another colour and returns it; a seat
            // with no player returns null.
            Assert.Equal("#11EA00FF", players.SwapColor(3));
            Assert.Equal("#FFFFFFFF", players.SwapColor(5));
            Assert.Null(players.SwapColor(4));

            players.ReleasePlayer(3);
            var third = players.AddPlayer(0);
            Assert.Equal(1, third.Index);
            // The released index and colour are handed out again.
            Assert.Equal("#EA0000FF", third.Color);
            for (var i = 0; i < 6; i++)
            {
                players.AddPlayer(10 + i);
            }
            var ninth = players.AddPlayer(20);
            // With eight players present, the ninth gets index -1 and no colour.
            Assert.Equal(-1, ninth.Index);
            Assert.Null(ninth.Color);
            Assert.Equal(ninth.Color, players.SwapColor(ninth));

            players.PhantomCount = 1;
            // Reset empties the list, zeroes the phantom count and frees the colours again.
            players.Reset();
            Assert.Empty(players.PlayersInGame);
            Assert.Equal(0, players.PhantomCount);
            Assert.Equal("#EA0000FF", players.AddPlayer(1).Color);
        }

        [Fact]
        public void SaveFilesRoundTripAndAMissingOrUnreadableOneGivesNull()
        {
            var folder = Path.Combine(Path.GetTempPath(), "game-save-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            SaveLoadFile.PersistanceDataPath = folder;
            try
            {
                // Paths start with "/" and are appended to PersistanceDataPath; a missing file
                // loads as null and cannot be destroyed.
                Assert.Null(SaveLoadFile.LoadFile<Settings>("/settings.dat"));
                Assert.False(SaveLoadFile.DestroyFile("/settings.dat"));
                var settings = new Settings { DetectiveCardsAmount = DetectiveCardsAmount.Low };
                settings.PlayingPlayers.AddPlayer(2);
                Assert.True(SaveLoadFile.SaveFile("/settings.dat", settings));
                var loaded = SaveLoadFile.LoadFile<Settings>("/settings.dat");
                Assert.Equal(DetectiveCardsAmount.Low, loaded.DetectiveCardsAmount);
                Assert.Equal(2, loaded.PlayingPlayers.GetPlayer(2).GuiPosition);
                // A file saved as one type is not read back as another.
                Assert.Null(SaveLoadFile.LoadFile<GameState>("/settings.dat"));

                File.WriteAllText(folder + "/settings.dat", "not a save");
                // Unreadable contents load as null instead of throwing.
                Assert.Null(SaveLoadFile.LoadFile<Settings>("/settings.dat"));
                Assert.True(SaveLoadFile.DestroyFile("/settings.dat"));
                Assert.False(SaveLoadFile.FileExist("/settings.dat"));
                // Saving null throws NullReferenceException.
                Assert.Throws<NullReferenceException>(() => SaveLoadFile.SaveFile<Settings>("/settings.dat", null));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void HexColoursAndAnglesAreRead()
        {
            // Six hex digits after "#" give an opaque colour, and eight after "0x" carry alpha as
            // the last byte.
            Assert.Equal(new Color32(228, 217, 72, 255), (Color32)ButtonIneraction.ToColor("#E4D948"));
            Assert.Equal(new Color32(1, 2, 3, 4), (Color32)ButtonIneraction.ToColor("0x01020304"));
            Assert.Equal(Color.clear, ButtonIneraction.ToColor(null));
            // Assert.Throws wants the exact type, so a five-digit string throws Exception itself,
            // while letters that are not hex throw FormatException.
            Assert.Throws<Exception>(() => ButtonIneraction.ToColor("#12345"));
            Assert.Throws<FormatException>(() => ButtonIneraction.ToColor("GGGGGG"));

            // RoundAngle snaps to the nearest multiple of 90 in the range 0 to 359: -100 becomes
            // -90 and reads 270, and -150 becomes -180 and reads 180.
            Assert.Equal(new[] { 90, 270, 0, 180, 180 }, new[] { 100f, -100f, 10f, 150f, -150f }.Select(Utils.RoundAngle));
        }
    }
}
