/*
 * Tracks the players who joined a game, found by GUI position, and gives each one a colour from a
 * fixed pool of eight. The pool maps each colour string to whether it is free. AddPlayer,
 * SwapColor and ReleasePlayer mark colours as taken or free as players join, change colour and
 * leave, and Reset frees them all. Each new player also gets the lowest number from 1 to 8 that no
 * current player holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CatchThePhantom.Core.Game
{
    [Serializable]
    public class PlayingPlayers
    {
        #region Constants and Fields

        /// <summary>
        /// True means the colour can be handed out; false means a player in PlayersInGame holds it.
        /// </summary>
        private readonly Dictionary<string, bool> colorPool = new Dictionary<string, bool>
                                                                  {
                                                                      { "#EA0000FF", true }, 
                                                                      { "#3800EAFF", true }, 
                                                                      { "#11EA00FF", true }, 
                                                                      { "#FFFFFFFF", true }, 
                                                                      { "#00CDEAFF", true }, 
                                                                      { "#7C3500FF", true }, 
                                                                      { "#F21AFFFF", true }, 
                                                                      { "#F1A500FF", true }
                                                                  };

        public readonly List<Player> PlayersInGame = new List<Player>();

        #endregion

        #region Properties

        public int PhantomCount { get; set; }

        #endregion

        #region Public Methods

        public void Reset()
        {
            this.PlayersInGame.Clear();
            this.PhantomCount = 0;
            // The keys are copied to a list first so the loop does not enumerate the dictionary
            // while it changes the dictionary's entries.
            foreach (var c in this.colorPool.Keys.ToList())
            {
                this.colorPool[c] = true;
            }
        }

        /// <summary>
        /// Moves the player to the next colour that is free or already theirs, and frees the old
        /// one. A player with no colour gets the first free colour, or stays null if every colour
        /// is taken.
        /// </summary>
        public string SwapColor(Player player)
        {
            if (player == null)
            {
                return null;
            }

            // get colors in or current players color is in list
            var colors = this.colorPool.Where(p => p.Value || p.Key == player.Color).Select(p => p.Key).ToList();
            if (player.Color == null)
            {
                if (colors.Count > 0)
                {
                    player.Color = colors[0];
                    this.colorPool[player.Color] = false;
                }

                return player.Color;
            }

            // If only the player's own colour qualifies, no other colour is free, so the player
            // keeps it.
            if (colors.Count <= 1)
            {
                return player.Color;
            }

            var index = colors.IndexOf(player.Color);
            this.colorPool[player.Color] = true;
            // Example: candidates [A, B, C] with the player on C at index 2 give (2+1)%3 = 0, so
            // the player wraps round to A.
            var nextIndex = (index + 1) % colors.Count;
            player.Color = colors[nextIndex];
            this.colorPool[player.Color] = false;
            return player.Color;
        }

        /// <summary>
        /// Returns null when no player sits at this GUI position.
        /// </summary>
        public string SwapColor(int index)
        {
            var player = this.PlayersInGame.FirstOrDefault(p => p.GuiPosition == index);
            if (player != null)
            {
                return this.SwapColor(player);
            }

            return null;
        }

        /// <summary>
        /// Frees the colour of the player at this GUI position and removes that player. An empty
        /// position is ignored.
        /// </summary>
        public void ReleasePlayer(int index)
        {
            var player = this.PlayersInGame.FirstOrDefault(p => p.GuiPosition == index);
            if (player != null)
            {
                // A player added when no colour was free holds none to give back.
                if (player.Color != null)
                {
                    this.colorPool[player.Color] = true;
                }
                this.PlayersInGame.Remove(player);
            }
        }

        public Player AddPlayer(int index)
        {
            // The number is picked before the player is added, so the player's own entry can't
            // block it.
            var newPlayer = new Player { GuiPosition = index, Index = this.GetAvailablePlayerIndex() };
            this.SwapColor(newPlayer);
            this.PlayersInGame.Add(newPlayer);
            return newPlayer;
        }

        public Player GetPlayer(int index)
        {
            return this.PlayersInGame.FirstOrDefault(p => p.GuiPosition == index);
        }

        /// <summary>
        /// Returns the smallest number in 1..amount that no player uses, or -1 when all are taken;
        /// for example, if 1, 2 and 4 are in use, it returns 3.
        /// </summary>
        private int GetAvailablePlayerIndex(int amount = 8)
        {
            var available = new HashSet<int>();
            for (var i = 1; i <= amount; i++)
            {
                available.Add(i);
            }

            foreach (var player in this.PlayersInGame)
            {
                available.Remove(player.Index);
            }

            return available.Count > 0 ? available.Min() : -1;
        }

        #endregion

        /// <summary>
        /// One seat in the game: GuiPosition is the key the lookups above use, and Color is null
        /// while the pool has no free colour.
        /// </summary>
        [Serializable]
        public class Player
        {
            #region Properties

            public int Index { get; set; }

            public int GuiPosition { get; set; }

            public string Color { get; set; }

            #endregion
        }
    }
}
