/*
 * Connects two site indices and lists the transport types usable on it. IsAttaching and
 * GetOtherEnd treat the ends as interchangeable. Equals and GetHashCode compare the indices in
 * stored order and the TransportTypes list by reference, so roads 1–2 and 2–1 are not equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Game;

namespace CatchThePhantom.Core.Maps
{
    [System.Serializable]
    public class Road
    {
        public Road()
        {
        }

        public int Site1Indx
        { get; set; }

        public int Site2Indx
        { get; set; }

        public List<TransportType> TransportTypes
        { get; set; }

        public bool IsAttaching(int siteIndex)
        {
            return Site1Indx == siteIndex || Site2Indx == siteIndex;
        }

        public int GetOtherEnd(int firstEndIndex)
        {
            // When firstEndIndex matches neither end, Site1Indx comes back; for road 3–4, asking
            // with 7 returns 3.
            return Site1Indx == firstEndIndex ? Site2Indx : Site1Indx;
        }

        protected bool Equals(Road other)
        {
            return Site1Indx == other.Site1Indx && Site2Indx == other.Site2Indx && Equals(TransportTypes, other.TransportTypes);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Road) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Site1Indx;
                hashCode = (hashCode*397) ^ Site2Indx;
                hashCode = (hashCode*397) ^ (TransportTypes != null ? TransportTypes.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            // Road 6–12 in the default map prints as Road 6 -> 12 [Taxi (Type3), Bus (Type2)].
            return string.Format("Road {0} -> {1} [{2}]", Site1Indx, Site2Indx,
                string.Join(", ", TransportTypes.Select(tt => tt.ToString()).ToArray()));
        }
    }
}
