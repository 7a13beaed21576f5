/*
 * Cards are equal when their runtime type and MeaningEnumValue match; Name and Icon play no part.
 */
using System;

namespace CatchThePhantom.Core.Game {
    [Serializable]
    public abstract class Card {
        public virtual string Name {
            get;
            set;
        }

        public virtual string Icon {
            get;
            set;
        }

        public abstract int MeaningEnumValue {
            get;
        }

        public override bool Equals(object obj) {
            var item = obj as Card;

            if (item == null) {
                return false;
            }

            return this.GetType() == obj.GetType() && this.MeaningEnumValue == item.MeaningEnumValue;
        }

        public override int GetHashCode() {
            // The product of the type hash and the value keeps equal cards hashing equally; every
            // card with value 0 hashes to 0.
            return this.GetType().GetHashCode() * this.MeaningEnumValue;
        }
    }
}
