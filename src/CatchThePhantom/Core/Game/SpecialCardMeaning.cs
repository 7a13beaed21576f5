/*
 * Special card kinds; Unknown is value zero, so an unset value reads as Unknown.
 */
namespace CatchThePhantom.Core.Game
{
  public enum SpecialCardMeaning
  {
    Unknown,
    Incognito,
    DoubleStep
  }
}
