/*
 * Card for a transport ticket; both its Name and its MeaningEnumValue are read from the assigned
 * TransportType.
 */
namespace CatchThePhantom.Core.Game
{
    [System.Serializable]
    public class TransportTicket : Card
    {
        public TransportTicket()
        {
        }
        
        public override string Name
        {
            get { return TransportType.Name; }
            // Assignments are ignored, so Name always follows TransportType.
            set {}
        }

        public TransportType TransportType
        { get; set; }

        public override int MeaningEnumValue
        {
            get { return (int) TransportType.TransportMeaning; }
        }
    }
}
