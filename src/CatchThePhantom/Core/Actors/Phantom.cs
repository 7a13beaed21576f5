/*
 * A game piece whose visibility GameState.Instance.IsPhantomVisible decides for this instance on
 * every read.
 */
using System;
using CatchThePhantom.Core.Game;

namespace CatchThePhantom.Core.Actors {
    [Serializable]
    public class Phantom : Actor {
        #region Actor Implementation

        public override bool IsVisible {
            get {
                return GameState.Instance.IsPhantomVisible(this);
            }
        }

        #endregion
    }
}
