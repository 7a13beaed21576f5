/*
 * Keeps one shared set of transport tickets, one per transport type passed to InitTransportTypes.
 * Lookups by type or by meaning return the ticket built on the last initialization, or null before
 * any initialization or when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Game;

namespace CatchThePhantom.Core.Maps
{
    public class CardsFactory
    {
        #region Singleton

        private static CardsFactory _instance;

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static CardsFactory Instance
        {
            get { return _instance ?? (_instance = new CardsFactory()); }
        }

        #endregion

        #region Fields

        private readonly List<TransportType> _transportTypes = new List<TransportType>();

        private readonly Dictionary<TransportType, TransportTicket> _transportTickets =
            new Dictionary<TransportType, TransportTicket>();

        #endregion

        private CardsFactory()
        {
        }

        public void InitTransportTypes(IEnumerable<TransportType> allTypes)
        {
            // Clearing first makes each call replace the earlier list rather than extend it, and
            // the tickets are then rebuilt to match.
            _transportTypes.Clear();
            _transportTypes.AddRange(allTypes);
            ReinitializeAllTransportCards();
        }

        private void ReinitializeAllTransportCards()
        {
            _transportTickets.Clear();
            foreach (var type in _transportTypes)
            {
                // Add throws if allTypes holds the same type twice; a type named Bus gets the icon
                // Bus.png.
                _transportTickets.Add(type, new TransportTicket {TransportType = type, Icon = type.Name + ".png"});
            }
        }

        public TransportTicket GetTransportTicket(TransportMeaningEnum transportMeaningValue)
        {
            // The first type with this meaning wins; with no match, null flows into the overload
            // below, which returns null.
            var transportType = _transportTypes.FirstOrDefault(tt => tt.TransportMeaning == transportMeaningValue);
            return GetTransportTicket(transportType);
        }

        public TransportTicket GetTransportTicket(TransportType transportType)
        {
            if (transportType == null)
            {
                return null;
            }

            TransportTicket temp;
            // On a miss, TryGetValue leaves temp null, so null is returned.
            _transportTickets.TryGetValue(transportType, out temp);
            return temp;
        }
    }
}
