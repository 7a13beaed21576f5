/*
 * Base for game pieces with a name, a color, visibility defined by subclasses and a movement
 * history that only grows by appending.
 */
using System;
using System.Collections.Generic;
using CatchThePhantom.Core.Game;
using System.Collections.ObjectModel;

namespace CatchThePhantom.Core.Actors {
    [Serializable]
    public abstract class Actor {
        protected readonly List<Movement> _historyTrace = new List<Movement>(25);

        public string Name {
            get;
            set;
        }

        public string Color {
            get;
            set;
        }

        public abstract bool IsVisible {
            get;
        }

        /// <summary>
        /// Wraps the live list, so later RecordMovement calls show through a view returned earlier.
        /// </summary>
        public ReadOnlyCollection<Movement> HistoryTrace {
            get {
                return new ReadOnlyCollection<Movement>(_historyTrace);
            }
        }

        public void RecordMovement(Movement movement) {
            _historyTrace.Add(movement);
        }
    }
}
