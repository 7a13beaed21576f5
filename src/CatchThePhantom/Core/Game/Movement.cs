/*
 * Holds one recorded move: the start and end indices, the transport ticket used, and a second
 * card.
 */
using System;

namespace CatchThePhantom.Core.Game
{
    [Serializable]
    public class Movement
    {
        #region Properties

        public int FromIndex { get; set; }

        public int ToIndex { get; set; }

        public TransportTicket UsedCard { get; set; }

        public Card SpecialCard { get; set; }

        #endregion
    }
}
