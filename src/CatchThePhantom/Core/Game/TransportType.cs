/*
 * Describes one mode of transport by name, colour and TransportMeaning; equality and hashing use
 * only TransportMeaning, so two instances that differ just in Name or Color are equal.
 */
namespace CatchThePhantom.Core.Game
{
    [System.Serializable]
    public class TransportType
    {
        public TransportType()
        {
        }
        
        public string Name
        { get; set; }

        public string Color
        { get; set; }

        public TransportMeaningEnum TransportMeaning
        { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact-type check keeps instances of different runtime types from comparing equal
            // even when their meanings match.
            if (obj.GetType() != GetType()) return false;
            return Equals((TransportType) obj);
        }

        protected bool Equals(TransportType other)
        {
            return TransportMeaning == other.TransportMeaning;
        }

        /// <summary>
        /// Like equality, the hash looks only at TransportMeaning.
        /// </summary>
        public override int GetHashCode()
        {
            return (int) TransportMeaning;
        }

        public override string ToString()
        {
            // For example the tram defined in DefaultMapStructure prints as Tram (Type1).
            return string.Format("{0} ({1})", Name, TransportMeaning);
        }
    }
}
