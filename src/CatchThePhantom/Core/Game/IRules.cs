using System.Collections.Generic;
using System.Collections.ObjectModel;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Maps;

namespace CatchThePhantom.Core.Game
{
  /// <summary>
  /// The rules of the game determine the behaviour of the game, such the number of rounds a game should last, when and where
  /// the mister X should be visible to detectives and so on.
  /// </summary>
  public interface IRules
  {
    /// <summary>
    /// Hands over the map and the actors that the per-actor queries below answer for.
    /// </summary>
    void Init(GameMap map, IEnumerable<Actor> actors);
    /// <summary>
    /// One or more numbers, representing rounds, when the mister X is visible. The number are starting
    /// from 1 to get a more fluent score.
    /// </summary>
    ReadOnlyCollection<int> PhantomVisibleRoundsHumanReadable { get; }

    int GetInitialPositionFor(Actor actor);

    int TotalNumberOfRounds { get; }

    float StartingTime { get; }

    /// <summary>
    /// Maps each card to how many of it the actor starts with. The result is a mutable Dictionary.
    /// </summary>
    Dictionary<Card, int> GetInitialCardPossessionFor(Actor actor);
  }
}
