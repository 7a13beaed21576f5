/*
 * Serializable game settings holding one fixed PlayingPlayers instance and a settable
 * DetectiveCardsAmount choice.
 */
namespace Assets.Scripts.Core.Game
{
    using CatchThePhantom.Core.Game;

    [System.Serializable]
    public class Settings
    {
        public readonly PlayingPlayers PlayingPlayers = new PlayingPlayers();

        public Settings()
        {
        }

        public DetectiveCardsAmount DetectiveCardsAmount{ set; get; }
    }
}
