using System.Linq;
using CatchThePhantom.Core.Actors;
using UnityEngine;

/// <summary>
/// Handles singleton bindings to other GO and asset loading stuff
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// First instance wins; later duplicates destroy their own GameObject in Awake.
    /// </summary>
    public static GameManager Instance { get; private set; }

    public PlayerGameObject GetPlayerGameObjectForActor(Actor actor)
    {
        // Searches every Player-tagged object on each call; null when no actor matches.
        return GameObject.FindGameObjectsWithTag("Player").Select(go => go.GetComponent<PlayerGameObject>()).FirstOrDefault(pgo => pgo.Actor == actor);
    }

    public PlayerGameObject GetCurrentOnTurnGameObject()
    {
        Actor actor = CatchThePhantom.Core.Game.GameState.Instance.CurrentActor;
        PlayerGameObject go = GetPlayerGameObjectForActor(actor);

        return go;
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void TeleportCurrentActorToDestination()
    {
        PlayerGameObject currentPlayer = GetCurrentOnTurnGameObject();
        // Does nothing when no player object matches the current actor.
        if (currentPlayer != null)
        {
            currentPlayer.TeleportToTargetDestination();
        }
    }
}
