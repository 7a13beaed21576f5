/*
 * Card variant whose MeaningEnumValue is simply the integer value of its SpecialCardMeaning Type
 * property.
 */
namespace CatchThePhantom.Core.Game
{
    [System.Serializable]
    public class SpecialCard : Card
    {
        public SpecialCard()
        {
        }
        
        public SpecialCardMeaning Type
        { get; set; }

        public override int MeaningEnumValue
        {
            get { return (int) Type; }
        }
    }
}
