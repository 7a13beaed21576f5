/*
 * A game piece whose IsVisible is true at all times.
 */
using System;

namespace CatchThePhantom.Core.Actors {
    [Serializable]
    public class Detective : Actor {
        #region Actor Implementation

        public override bool IsVisible {
            get {
                return true;
            }
        }

        #endregion
    }
}
