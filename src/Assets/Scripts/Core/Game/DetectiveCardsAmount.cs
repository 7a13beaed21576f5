/*
 * Levels ranked by value: Low 1, Normal 2, High 3; Default is 0.
 */
namespace Assets.Scripts.Core.Game
{
  public enum DetectiveCardsAmount
  {
    Default = 0,
    High = 3,
    Normal = 2,
    Low = 1
  }
}
