using System;
using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions.Libs;

/// <summary>
/// Vlastní třída reprezentující vrchol mapy
/// </summary>
namespace CatchThePhantom.Core.Maps
{
    /// <summary>
    /// Two Sites are equal, and hash alike, exactly when their Index matches; neighbours and
    /// transport types play no part.
    /// </summary>
    [Serializable]
    public class Site
    {
        /// <summary>
        /// Index vrcholu grafu, index je implicitně roven indexu vrcholu GameObjectu na scéně, 
        /// stejně jako index na vektoru GameObjectů a na matici sousednosti. Tyto hodnoty jsou odlišné
        /// od seznamu v MapProvideru, kde začínají jedničkou a šachují se hrací políčky.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Seznam sousedů tohoto vrcholu, první hodnota n-tice značí klíč, na kterém bychom našli hranu sousedu, 
        /// kde máme uložen jeho index a druhá hodnota n-tice značí vlastní třídu hrany
        /// </summary>
        public List<UnityExtensions.Libs.Tuple<int, Road>> Neighbours { get; set; }

        /// <summary>
        /// Seznam všech typů dopravních prostředků, které lze použít ve vrcholu
        /// </summary>
        public List<TransportType> TransportTypes 
        {
            get
            {
                // Union of the transport types of every neighbouring road, without duplicates. No
                // neighbours gives an empty list; a null Neighbours list throws.
                return Neighbours.Select(t => t.Second.TransportTypes)
                    .Aggregate(new List<TransportType>(),
                        (accuList, list) => accuList.Union(list).Distinct().ToList()
                    );
            }
        }

        /// <summary>
        /// Seznam všech typů dopravních prostředků, které lze použít ve vrcholu, z kterého se vyskytujeme
        /// </summary>
        public List<TransportType> ListAvailableTransportTypesToMeFromSite(int fromSiteIndex)
        {
            //z vrcholů s odpovídajícím indexem vezmi typy dopravních prostředků a unionuj je s ostatními
            return Neighbours.Where(t => t.First == fromSiteIndex)
                .Select(t => t.Second.TransportTypes)
                .Aggregate(new List<TransportType>(),
                    (accuList, list) => accuList.Union(list).ToList()
                ).Distinct().ToList();
        }

        /// <summary>
        /// Pomocná metoda pro bitové manipulování s typy dopravních prostředků, všechny vlastní typy dopravních
        /// prostředků na vrcholu se sloučí do jediného inta, které představuje bitové pole
        /// </summary>
        public int TransportTypesFlags
        {
            get
            {
                // ORs each type's TransportMeaning into one int, so repeats add nothing. Meanings
                // worth 1 and 4 give 5, and no types give 0.
                return TransportTypes.Aggregate(0, (i, tt) => i | (int) tt.TransportMeaning);
            }
        }
        
        protected bool Equals(Site other)
        {
            return this.Index == other.Index;
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj)) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            // Exact type check: an instance of a derived class never equals a base Site with the
            // same Index.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Site) obj);
        }

        public override int GetHashCode()
        {
            return this.Index;
        }

        public override string ToString()
        {
            // Recomputes the flags, and so walks all neighbours, on every call.
            return string.Format("Site-{0} [{1}]", Index, TransportTypesFlags);
        }
        
    }
}
